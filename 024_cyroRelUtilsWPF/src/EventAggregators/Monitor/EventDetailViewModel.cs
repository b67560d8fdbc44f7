/*
 * Plain data holder for one observed event: its time, elapsed value, type, member and event names,
 * caller, arguments, module, location, subscription token, threading and payload text. It raises
 * no change notifications, so a bound view shows only the values that were set before binding.
 */
using System;

namespace cyroRel.Utils.WPF.EventAggregators.Monitor {
  public class EventDetailViewModel {
    /// <summary>
    /// Most text properties start as empty strings rather than null, but ThreadingType,
    /// PayloadValues and Arguments stay null. EventTime starts as the local time of construction.
    /// </summary>
    public EventDetailViewModel() {
      EventTime = DateTime.Now;
      EventType = EventType.None;
      Elapsed = 0;
      MethodName = "";
      TargetName = "";
      EventName = "";
      CallingClass = "";
      CallingMethod = "";
      Arguments = null;
      ModuleName = "";
      Fullname = "";
      Location = "";
      SubscriptionToken = 0;
    }

    public DateTime EventTime {
      get; set;
    }

    public double Elapsed {
      get; set;
    }

    public EventType EventType {
      get; set;
    }

    public string MethodName {
      get; set;
    }

    public string TargetName {
      get; set;
    }

    public string EventName {
      get; set;
    }

    public string CallingClass {
      get; set;
    }

    public string CallingMethod {
      get; set;
    }

    public object Arguments {
      get; set;
    }

    public string ModuleName {
      get; set;
    }

    public string Fullname {
      get; set;
    }

    public string Location {
      get; set;
    }

    public int SubscriptionToken {
      get; set;
    }

    public string ThreadingType {
      get; set;
    }

    public string PayloadValues {
      get; set;
    }
  }
}
