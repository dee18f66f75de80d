/*
 * Prepares one qubit in superposition, prints the simulator's state, then flips the qubit and
 * resets it to zero. The operation factory supplies each intrinsic as a property in __Init__, and
 * __Body__ needs those properties set before it runs. Run gives the operation type to a factory,
 * which applies it with the unit input. The qubit is released only when the body finishes without
 * throwing.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Quantum.Core;
using Microsoft.Quantum.Simulation.Core;
using Microsoft.Quantum.Intrinsic;
using Microsoft.Quantum.Diagnostics;

namespace NoisySimulation
{
    [SourceLocation("/Users/devuser/Desktop/hack/NoisySimulation.qs", OperationFunctor.Body, 8, -1)]
    public class DumpPlus : Operation<QVoid, QVoid>, ICallable, IApplyData
    {
        public DumpPlus(IOperationFactory m) : base(m)
        {
        }

        string ICallable.Name => "DumpPlus";
        string ICallable.FullName => "NoisySimulation.DumpPlus";

        protected Microsoft.Quantum.Intrinsic.Allocate Allocate__ { get; set; }
        protected Microsoft.Quantum.Intrinsic.Release Release__ { get; set; }
        protected IUnitary<Qubit> H__ { get; set; }
        protected ICallable Microsoft__Quantum__Diagnostics__DumpMachine { get; set; }
        protected IUnitary<Qubit> X__ { get; set; }
        protected ICallable<Qubit, QVoid> Reset__ { get; set; }

        /// <summary>
        /// Uses qubit c in order: H, a state dump, X, then Reset. The dump therefore shows c after
        /// H and before X.
        /// </summary>
        public override System.Func<QVoid, QVoid> __Body__ => (__in) =>
        {
            var c = Allocate__.Apply();
            bool releaseQubit = true;
            try
            {
                H__.Apply(c);
                // DumpMachine is held as a non-generic ICallable, so it is called with the unit
                // value.
                Microsoft__Quantum__Diagnostics__DumpMachine.Apply(QVoid.Instance);
                X__.Apply(c);
                // Reset returns c to the zero state before the finally block releases it.
                Reset__.Apply(c);
                return QVoid.Instance;
            }
            catch
            {
                // On any exception the flag is cleared, so the finally block skips Release, and
                // the exception is rethrown unchanged.
                releaseQubit = false;
                throw;
            }
            finally
            {
                if (releaseQubit)
                {
                    Release__.Apply(c);
                }
            }
        };

        public override void __Init__()
        {
            Allocate__ = __Factory__.Get<Microsoft.Quantum.Intrinsic.Allocate>(typeof(Microsoft.Quantum.Intrinsic.Allocate));
            Release__ = __Factory__.Get<Microsoft.Quantum.Intrinsic.Release>(typeof(Microsoft.Quantum.Intrinsic.Release));
            H__ = __Factory__.Get<Microsoft.Quantum.Simulation.Core.IUnitary<Qubit>>(typeof(Microsoft.Quantum.Intrinsic.H));
            // DumpMachine is resolved from its open generic type and stored as a plain ICallable,
            // unlike the typed intrinsics around it.
            Microsoft__Quantum__Diagnostics__DumpMachine = __Factory__.Get<ICallable>(typeof(Microsoft.Quantum.Diagnostics.DumpMachine<>));
            X__ = __Factory__.Get<Microsoft.Quantum.Simulation.Core.IUnitary<Qubit>>(typeof(Microsoft.Quantum.Intrinsic.X));
            Reset__ = __Factory__.Get<ICallable<Qubit, QVoid>>(typeof(Microsoft.Quantum.Intrinsic.Reset));
        }

        /// <summary>
        /// Input and output are both unit, so each is passed through unchanged as apply data.
        /// </summary>
        public override Microsoft.Quantum.Simulation.Core.IApplyData __DataIn__(QVoid data) => data;
        public override Microsoft.Quantum.Simulation.Core.IApplyData __DataOut__(QVoid data) => data;

        public static System.Threading.Tasks.Task<QVoid> Run(IOperationFactory __m__)
        {
            return __m__.Run<DumpPlus, QVoid, QVoid>(QVoid.Instance);
        }
    }
}
