/*
 * Names one performance counter by category, counter and instance, with an id and a color string,
 * and holds the counter, its raw value, its scale and its scaled value.
 */
using System.Diagnostics;

namespace update.Lib.Contracts.Services
{
    public interface IPerformanceMonitorValue
    {
        string Id { get; }
        string CategoryName { get; }
        string CounterName { get; }
        string InstanceName { get; }
        string Color { get; }

        PerformanceCounter Counter { get; set; }
        float Scale { get; set; }
        int ScaledValue { get; set; }
        int Value { get; set; }
    }
}
