/*
 * Adds extension methods with Log-prefixed names to a Serilog ILogger. Each one forwards its
 * message template and arguments to the matching Serilog level. Every call goes through the
 * null-conditional operator, so on a null logger the call does nothing instead of throwing.
 */
using Serilog;

namespace cyroRel.Web.Domain;

public static class LogExtensions
{
  public static void LogInformation(this ILogger logger, LoggingEvents loggingEvent, string message, params object[] args)
  {
    logger?.Information(message, args);
  }

  public static void LogInformation(this ILogger logger, string message, params object[] args)
  {
    logger?.Information(message, args);
  }

  public static void LogDebug(this ILogger logger, string message, params object[] args)
  {
    logger?.Debug(message, args);
  }

  /// <summary>
  /// Trace maps to Verbose, Serilog's lowest level.
  /// </summary>
  public static void LogTrace(this ILogger logger, string message, params object[] args)
  {
    logger?.Verbose(message, args);
  }

  public static void LogWarning(this ILogger logger, string message, params object[] args)
  {
    logger?.Warning(message, args);
  }

  public static void LogWarning(this ILogger logger, Exception ex, string message, params object[] args)
  {
    logger?.Warning(ex, message, args);
  }

  public static void LogWarning(this ILogger logger, LoggingEvents loggingEvent, string message,
    params object[] args)
  {
    logger?.Warning(message, args);
  }

  public static void LogWarning(this ILogger logger, LoggingEvents loggingEvent, Exception ex, string message,
    params object[] args)
  {
    logger?.Warning(ex, message, args);
  }

  public static void LogError(this ILogger logger, LoggingEvents loggingEvent, Exception ex, string message,
    params object[] args)
  {
    logger?.Error(ex, message, args);
  }

  public static void LogError(this ILogger logger, Exception ex, string message, params object[] args)
  {
    logger?.Error(ex, message, args);
  }

  public static void LogError(this ILogger logger, LoggingEvents loggingEvent, string message, params object[] args)
  {
    logger?.Error(message, args);
  }

  public static void LogError(this ILogger logger, string message, params object[] args)
  {
    logger?.Error(message, args);
  }

  public static void LogMethodTrace(this ILogger logger, string message, params object[] args)
  {
    logger?.Verbose(message, args);
  }

  /// <summary>
  /// With no argument, the compiler fills methodName with the calling member's name, which is
  /// logged as the {method} property. A single string argument also binds here rather than to the
  /// params overload above, because a match in normal form beats one in expanded params form. That
  /// string is then logged as the method value, not used as a template.
  /// </summary>
  public static void LogMethodTrace(this ILogger logger, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
  {
    logger?.Verbose("{method}", methodName);
  }
}
