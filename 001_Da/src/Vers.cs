// Vers: the simulation of one pair of consecutive revisions (DelayCalculation.simulateDataset calls simulate per diff).
using System;
using Microsoft.FSharp.Core;
using Drarotro.Scheduling;

#nullable disable

namespace Da
{
    public static class Vers
    {
        /// <summary>
        /// Simulates one diff from its checked-out inputs and outputs: the progress (go) phase from the older revision's data
        /// date to the newer one's, then the newer revision's changes in batches; reports its fraction done to reportFraction.
        /// </summary>
        public static Simulation.DiffSimulation simulate<TCal>(string desc, ScheduleInputs<TCal> inputs, DelayCalculation.WbsOutputs wbsOutputs, ScheduleCalculationOutputs outputs, Simulation.SimulationParameters simParams, FSharpFunc<double, Unit> reportFraction) =>
            throw new NotImplementedException("issue 9: analyze a dataset");
    }
}
