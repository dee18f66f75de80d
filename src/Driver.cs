/*
 * Creates one simulator, prints the result of one QuantumRandomNumberGenerator run, then runs
 * DumpPlus on that same simulator.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Quantum.Simulation.Simulators;

namespace Qrng
{
    public class Driver
    {
        public static async Task Main()
        {
            var sim = new QuantumSimulator();
            Console.WriteLine($"Random bit: {await QuantumRandomNumberGenerator.Run(sim)}");
            await NoisySimulation.DumpPlus.Run(sim);
        }
    }
}
