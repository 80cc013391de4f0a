using System;
using Microsoft.FSharp.Core;

namespace Drarotro.Scheduling
{
    public static partial class CalculationScheduleModule
    {
        /// <summary>A schedule ready for calculation: its engine inputs, buffers and outputs.</summary>
        public sealed class CalculationSchedule
        {
            public CalculatedScheduleDates Calculate() =>
                throw new NotImplementedException("issue 5: calculate a schedule");
        }

        public static FSharpResult<CalculationSchedule, CreationError> Create(Schedule schedule) =>
            throw new NotImplementedException("issue 5: calculate a schedule");
    }
}
