/*
 * Builds filter cores that all share one NumericCheckConverter and one DateTimeCheckConverter set
 * to local time. Each converter is created on first use through Lazy, and each Create call returns
 * a new core with the given logger.
 */
using cyroRel.Utils.VirtualDataPresenter.CheckConverters;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public class ItemFilterProcessorCoreFactory : IItemFilterProcessorCoreFactory
{
    private readonly Lazy<DateTimeCheckConverter> dateTimeConverter;
    private readonly Lazy<NumericCheckConverter>  numericConverter;

    public DateTimeCheckConverter DateTimeCheckConverter => dateTimeConverter.Value;
    public NumericCheckConverter  NumericCheckConverter  => numericConverter.Value;

    public ItemFilterProcessorCoreFactory() {
        dateTimeConverter = Create(() => new DateTimeCheckConverter(System.DateTimeKind.Local));
        numericConverter  = Create(() => new NumericCheckConverter());
    }

    public IItemFilterProcessorCore Create(ILogger? log) {
        return new ItemFilterProcessorCore(log, dateTimeConverter.Value, numericConverter.Value);
    }

    /// <summary>
    /// Uses Lazy's default thread-safe mode, so each converter is built once even if first accessed
    /// concurrently.
    /// </summary>
    private Lazy<T> Create<T>(Func<T> creator) => new Lazy<T>(creator);
}
