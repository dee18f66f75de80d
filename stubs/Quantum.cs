// Stands in for the Q# runtime (Microsoft.Quantum.*) and its full-state simulator, which no
// registry here serves: only what src/ calls, written from those callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;

using Microsoft.Quantum.Simulation.Core;
using Microsoft.Quantum.Simulation.Simulators;

namespace Microsoft.Quantum.Core
{
}

namespace Microsoft.Quantum.Simulation.Core
{
    public enum OperationFunctor
    {
        Body
    }

    public enum Result
    {
        Zero,
        One
    }

    public class SourceLocationAttribute : Attribute
    {
        public SourceLocationAttribute(string file, OperationFunctor functor, int startLine, int endLine)
        {
        }
    }

    public interface IApplyData
    {
    }

    public class QVoid : IApplyData
    {
        public static readonly QVoid Instance = new QVoid();
    }

    public record QTuple<T>(T Item1) : IApplyData;

    public record Qubit(int Id);

    public interface ICallable
    {
        string Name => GetType().Name;
        string FullName => GetType().FullName;

        object Apply(object args);
    }

    public interface ICallable<I, O> : ICallable
    {
        O Apply(I args);
    }

    public interface IUnitary<T> : ICallable<T, QVoid>
    {
    }

    public interface IOperationFactory
    {
        T Get<T>(Type type);

        Task<O> Run<T, I, O>(I args);
    }

    public abstract class Operation<I, O> : ICallable<I, O>
    {
        public Operation(IOperationFactory m)
        {
            __Factory__ = m;
        }

        protected IOperationFactory __Factory__ { get; }
        public abstract Func<I, O> __Body__ { get; }

        public virtual void __Init__()
        {
        }

        public virtual IApplyData __DataIn__(I data) => data as IApplyData;
        public virtual IApplyData __DataOut__(O data) => data as IApplyData;

        public O Apply(I args) => __Body__(args);
        object ICallable.Apply(object args) => Apply((I)args);
    }
}

namespace Microsoft.Quantum.Simulation.Simulators
{
    public class QuantumSimulator : IOperationFactory
    {
        private readonly Random random = new Random();
        private readonly Stack<Qubit> released = new Stack<Qubit>();
        private Complex[] state = { Complex.One };

        public T Get<T>(Type type)
        {
            if (type.IsGenericTypeDefinition)
            {
                type = type.MakeGenericType(typeof(QVoid));
            }
            dynamic operation = Activator.CreateInstance(type, this);
            operation.__Init__();
            return (T)operation;
        }

        public Task<O> Run<T, I, O>(I args)
        {
            return Task.FromResult(Get<ICallable<I, O>>(typeof(T)).Apply(args));
        }

        internal Qubit Allocate(QVoid args)
        {
            if (released.Count > 0)
            {
                return released.Pop();
            }
            var qubit = new Qubit((int)Math.Log2(state.Length));
            Array.Resize(ref state, state.Length * 2);
            return qubit;
        }

        internal QVoid Release(Qubit qubit)
        {
            // Release measures the qubit and flips it back to Zero so that it can be reused,
            // whereas the Q# full-state simulator by default throws when a qubit is released in
            // any state other than Zero.
            Reset(qubit);
            released.Push(qubit);
            return QVoid.Instance;
        }

        internal QVoid H(Qubit qubit) => Apply(qubit, (a, b) => ((a + b) / Math.Sqrt(2), (a - b) / Math.Sqrt(2)));

        internal QVoid X(Qubit qubit) => Apply(qubit, (a, b) => (b, a));

        internal Result M(Qubit qubit)
        {
            double one = Enumerable.Range(0, state.Length).Where(i => IsOne(i, qubit)).Sum(i => Math.Pow(state[i].Magnitude, 2));
            var result = random.NextDouble() < one ? Result.One : Result.Zero;
            double norm = Math.Sqrt(result == Result.One ? one : 1 - one);
            for (int i = 0; i < state.Length; i++)
            {
                state[i] = IsOne(i, qubit) == (result == Result.One) ? state[i] / norm : Complex.Zero;
            }
            return result;
        }

        internal QVoid Reset(Qubit qubit) => M(qubit) == Result.One ? X(qubit) : QVoid.Instance;

        /// <summary>
        /// This stub ignores the location argument and prints only one amplitude line per basis
        /// state, with four decimals. The Q# DumpMachine writes to a file when given a file name,
        /// and its console dump also prints a header and the probability and phase of each state.
        /// </summary>
        internal QVoid Dump<T>(T location)
        {
            for (int i = 0; i < state.Length; i++)
            {
                Console.WriteLine($"|{i}⟩: {state[i].Real:F4} {state[i].Imaginary:+0.0000;-0.0000}i");
            }
            return QVoid.Instance;
        }

        private static bool IsOne(int basis, Qubit qubit) => (basis >> qubit.Id & 1) == 1;

        private QVoid Apply(Qubit qubit, Func<Complex, Complex, (Complex, Complex)> gate)
        {
            for (int i = 0; i < state.Length; i++)
            {
                if (!IsOne(i, qubit))
                {
                    int j = i | 1 << qubit.Id;
                    (state[i], state[j]) = gate(state[i], state[j]);
                }
            }
            return QVoid.Instance;
        }
    }
}

namespace Microsoft.Quantum.Intrinsic
{
    public class Allocate : Operation<QVoid, Qubit>
    {
        public Allocate(IOperationFactory m) : base(m)
        {
        }

        public override Func<QVoid, Qubit> __Body__ => ((QuantumSimulator)__Factory__).Allocate;

        public Qubit Apply() => Apply(QVoid.Instance);
    }

    public class Release : Operation<Qubit, QVoid>
    {
        public Release(IOperationFactory m) : base(m)
        {
        }

        public override Func<Qubit, QVoid> __Body__ => ((QuantumSimulator)__Factory__).Release;
    }

    public class H : Operation<Qubit, QVoid>, IUnitary<Qubit>
    {
        public H(IOperationFactory m) : base(m)
        {
        }

        public override Func<Qubit, QVoid> __Body__ => ((QuantumSimulator)__Factory__).H;
    }

    public class X : Operation<Qubit, QVoid>, IUnitary<Qubit>
    {
        public X(IOperationFactory m) : base(m)
        {
        }

        public override Func<Qubit, QVoid> __Body__ => ((QuantumSimulator)__Factory__).X;
    }

    public class M : Operation<Qubit, Result>
    {
        public M(IOperationFactory m) : base(m)
        {
        }

        public override Func<Qubit, Result> __Body__ => ((QuantumSimulator)__Factory__).M;
    }

    public class Reset : Operation<Qubit, QVoid>
    {
        public Reset(IOperationFactory m) : base(m)
        {
        }

        public override Func<Qubit, QVoid> __Body__ => ((QuantumSimulator)__Factory__).Reset;
    }
}

namespace Microsoft.Quantum.Diagnostics
{
    public class DumpMachine<T> : Operation<T, QVoid>
    {
        public DumpMachine(IOperationFactory m) : base(m)
        {
        }

        public override Func<T, QVoid> __Body__ => ((QuantumSimulator)__Factory__).Dump;
    }
}
