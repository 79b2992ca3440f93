/*
 * Lets Entity Framework Core store TimeOnly values as TimeSpan and turn them back into TimeOnly on
 * read.
 */
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System;

namespace infrastructure.Data
{
    public class TimeOnlyConverter2 : ValueConverter<TimeOnly, TimeSpan>
    {
        public TimeOnlyConverter2() : base(
                timeOnly => timeOnly.ToTimeSpan(),
                timeSpan => TimeOnly.FromTimeSpan(timeSpan))
        {
        }
    }
}
