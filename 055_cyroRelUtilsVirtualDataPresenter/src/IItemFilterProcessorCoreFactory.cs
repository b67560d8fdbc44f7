/*
 * Factory contract that exposes the date-time and numeric converters and creates a filter core for
 * a given logger.
 */
using cyroRel.Utils.VirtualDataPresenter.CheckConverters;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IItemFilterProcessorCoreFactory
{
	DateTimeCheckConverter DateTimeCheckConverter { get; }
	NumericCheckConverter NumericCheckConverter { get; }
	IItemFilterProcessorCore Create(Microsoft.Extensions.Logging.ILogger log);
}
