/*
 * Runs QuantumRandomNumberGenerator fifty times on one simulator and expects both Zero and One
 * among the results. It also runs DumpPlus after one generator run and expects the console to show
 * exactly two lines, the amplitudes 0.7071 of |0⟩ and |1⟩.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Microsoft.Quantum.Simulation.Core;
using Microsoft.Quantum.Simulation.Simulators;
using Xunit;

namespace Qrng.Tests
{
    public class JobTests
    {
        [Fact]
        public async Task QuantumRandomNumberGeneratorGivesZeroAndOne()
        {
            var sim = new QuantumSimulator();
            var results = new List<Result>();
            for (int i = 0; i < 50; i++)
            {
                results.Add(await QuantumRandomNumberGenerator.Run(sim));
            }
            Assert.Contains(Result.Zero, results);
            Assert.Contains(Result.One, results);
        }

        [Fact]
        public async Task DumpPlusPrintsOnlyThePlusState()
        {
            var sim = new QuantumSimulator();
            // DumpPlus then starts on a simulator that has already run the generator once.
            await QuantumRandomNumberGenerator.Run(sim);
            var output = new StringWriter();
            // Console output goes to the writer from here on, so each dumped amplitude line can be
            // compared as text.
            Console.SetOut(output);
            await NoisySimulation.DumpPlus.Run(sim);
            Assert.Equal(new[] { "|0⟩: 0.7071 +0.0000i", "|1⟩: 0.7071 +0.0000i" }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
