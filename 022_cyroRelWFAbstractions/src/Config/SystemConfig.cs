/*
 * Groups system-level settings and nests PurgerConfig and LimitConfig, both created with their own
 * defaults so WorkflowPurger and Limits are non-null unless replaced.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class SystemConfig
  {
    public enum WorkflowConfigurationProviderEnum
    {      
      Local,
      cyroRelCloud      
    }

    /// <summary>
    /// Interval used to process wf notifications
    /// </summary>
    public int NotificationInterval { get; set; } = 24;
    /// <summary>
    /// An unset value is Local, the enum's zero value.
    /// </summary>
    public WorkflowConfigurationProviderEnum ConfigurationProvider { get; set; }
    public PurgerConfig WorkflowPurger { get; set; } = new PurgerConfig();    
    public LimitConfig Limits { get; set; } = new LimitConfig();
    public bool EnableHealthBasedShutdown { get; set; } = true;
  }
}
