/*
 * Produces one random bit. It allocates a qubit, applies H to put it into an equal superposition,
 * measures it with M and returns that Result. The intrinsics are supplied by the factory in
 * __Init__, which must run before __Body__. The qubit is released on normal return and left
 * unreleased if any step throws.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Quantum.Core;
using Microsoft.Quantum.Simulation.Core;
using Microsoft.Quantum.Intrinsic;
using Microsoft.Quantum.Diagnostics;

namespace Qrng
{
    [SourceLocation("/Users/devuser/Desktop/hack/Qrng.qs", OperationFunctor.Body, 10, -1)]
    public class QuantumRandomNumberGenerator : Operation<QVoid, Result>, ICallable, IApplyData
    {
        public QuantumRandomNumberGenerator(IOperationFactory m) : base(m)
        {
        }

        string ICallable.Name => "QuantumRandomNumberGenerator";
        string ICallable.FullName => "Qrng.QuantumRandomNumberGenerator";

        protected Microsoft.Quantum.Intrinsic.Allocate Allocate__ { get; set; }
        protected Microsoft.Quantum.Intrinsic.Release Release__ { get; set; }
        protected IUnitary<Qubit> H__ { get; set; }
        protected ICallable<Qubit, Result> M__ { get; set; }

        public override System.Func<QVoid, Result> __Body__ => (__in) =>
        {
            var q = Allocate__.Apply();
            bool releaseQubit = true;
            try
            {
                H__.Apply(q);
                // The measured value is returned, but the finally block releases q before that
                // value reaches the caller.
                return M__.Apply(q);
            }
            catch
            {
                // Clearing the flag makes the finally block skip Release, and the exception then
                // propagates unchanged.
                releaseQubit = false;
                throw;
            }
            finally
            {
                if (releaseQubit)
                {
                    Release__.Apply(q);
                }
            }
        };

        public override void __Init__()
        {
            Allocate__ = __Factory__.Get<Microsoft.Quantum.Intrinsic.Allocate>(typeof(Microsoft.Quantum.Intrinsic.Allocate));
            Release__ = __Factory__.Get<Microsoft.Quantum.Intrinsic.Release>(typeof(Microsoft.Quantum.Intrinsic.Release));
            H__ = __Factory__.Get<Microsoft.Quantum.Simulation.Core.IUnitary<Qubit>>(typeof(Microsoft.Quantum.Intrinsic.H));
            M__ = __Factory__.Get<ICallable<Qubit, Result>>(typeof(Microsoft.Quantum.Intrinsic.M));
        }

        public override Microsoft.Quantum.Simulation.Core.IApplyData __DataIn__(QVoid data) => data;
        /// <summary>
        /// The Result output is wrapped in a one-element QTuple to serve as apply data, while the
        /// unit input is returned as is.
        /// </summary>
        public override Microsoft.Quantum.Simulation.Core.IApplyData __DataOut__(Result data) => new QTuple<Result>(data);

        /// <summary>
        /// The returned task completes with the measured Result, either Zero or One.
        /// </summary>
        public static System.Threading.Tasks.Task<Result> Run(IOperationFactory __m__)
        {
            return __m__.Run<QuantumRandomNumberGenerator, QVoid, Result>(QVoid.Instance);
        }
    }
}
