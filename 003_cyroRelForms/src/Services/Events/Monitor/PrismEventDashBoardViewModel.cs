using cyroRel.API.Events;
using cyroRel.Common.WPF;
using Newtonsoft.Json;
using Prism;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace cyroRel.Forms.Services.Events.Monitor
{
    /// <summary>
    /// A Viewmodel that provides Prism Event Dashboard capabilities.
    /// </summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class PrismEventDashBoardViewModel : BindableBase
    {
        /// <summary>
        /// The event aggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The subscription tally
        /// </summary>
        private int subscriptionTally;

        /// <summary>
        /// The un subscribe tally
        /// </summary>
        private int unSubscribeTally;

        /// <summary>
        /// The publish tally
        /// </summary>
        private int publishTally;

        /// <summary>
        /// The execution tally
        /// </summary>
        private int executionTally;

        /// <summary>
        /// The toggle button content
        /// </summary>
        private string toggleButtonContent;

        /// <summary>
        /// The selected event
        /// </summary>
        private EventDetailViewModel selectedEvent;

        /// <summary>
        /// The save file dialog
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrismEventDashBoardViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public PrismEventDashBoardViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Initialize subscribes, so the view model logs from construction on.
            Initialize();
        }

        /// <summary>
        /// Gets the refresh event payload command.
        /// </summary>
        /// <value>
        /// The refresh event payload command.
        /// </value>
        public ICommand RefreshEventPayloadCommand => new DelegateCommand(RefreshEventPayloadCommandExecute);

        /// <summary>
        /// Gets the payload tab selected command.
        /// </summary>
        /// <value>
        /// The payload tab selected command.
        /// </value>
        public ICommand PayloadTabSelectedCommand => new DelegateCommand(PayloadTabSelectedExecute);

        /// <summary>
        /// Gets the clear events command.
        /// </summary>
        /// <value>
        /// The clear events command.
        /// </value>
        public ICommand ClearEventsCommand => new DelegateCommand(ClearEventsExecute);

        /// <summary>
        /// Gets the toggle events command.
        /// </summary>
        /// <value>
        /// The toggle events command.
        /// </value>
        public ICommand ToggleEventsCommand => new DelegateCommand(ToggleEventsExecute);

        /// <summary>
        /// Gets the save events command.
        /// </summary>
        /// <value>
        /// The save events command.
        /// </value>
        public ICommand SaveEventsCommand => new DelegateCommand(SaveEventsExecute);

        public ICommand LoadEventsCommand => new DelegateCommand(LoadEventsExecute);

        /// <summary>
        /// Gets or sets the subscription tally.
        /// </summary>
        /// <value>
        /// The subscription tally.
        /// </value>
        public int SubscriptionTally
        {
            get { return subscriptionTally; }
            set { SetProperty(ref subscriptionTally, value); }
        }

        /// <summary>
        /// Gets or sets the un subscribe tally.
        /// </summary>
        /// <value>
        /// The un subscribe tally.
        /// </value>
        public int UnSubscribeTally
        {
            get { return unSubscribeTally; }
            set { SetProperty(ref unSubscribeTally, value); }
        }

        /// <summary>
        /// Gets or sets the publish tally.
        /// </summary>
        /// <value>
        /// The publish tally.
        /// </value>
        public int PublishTally
        {
            get { return publishTally; }
            set { SetProperty(ref publishTally, value); }
        }

        /// <summary>
        /// Gets or sets the execution tally.
        /// </summary>
        /// <value>
        /// The execution tally.
        /// </value>
        public int ExecutionTally
        {
            get { return executionTally; }
            set { SetProperty(ref executionTally, value); }
        }

        /// <summary>
        /// Gets or sets the content of the toggle button.
        /// </summary>
        /// <value>
        /// The content of the toggle button.
        /// </value>
        public string ToggleButtonContent
        {
            get { return toggleButtonContent; }
            set { SetProperty(ref toggleButtonContent, value); }
        }
        /// <summary>
        /// Gets or sets the selected event.
        /// </summary>
        /// <value>
        /// The selected event.
        /// </value>
        public EventDetailViewModel SelectedEvent
        {
            get { return selectedEvent; }
            set { SetProperty(ref selectedEvent, value); }
        }
        /// <summary>
        /// Gets or sets the event detail collection.
        /// </summary>
        /// <value>
        /// The event detail collection.
        /// </value>
        public ObservableCollection<EventDetailViewModel> EventDetailsCollection { get; set; }
        /// <summary>
        /// Gets or sets the event execution summary collection.
        /// </summary>
        /// <value>
        /// The event execution summary collection.
        /// </value>
        public ObservableCollection<EventExecutionSummaryViewModel> EventExecutionSummaryCollection { get; set; }

        /// <summary>
        /// Refreshes the event payload command execute.
        /// </summary>
        private void RefreshEventPayloadCommandExecute()
        {
            // EventDetailViewModel raises no change notifications of its own, so raising
            // SelectedEvent is the only notice bindings get that PayloadValues changed.
            if (SelectedEvent != null && SelectedEvent.Arguments != null)
            {
                SelectedEvent.PayloadValues = SelectedEvent.Arguments.DumpToString("EventArgs");
                RaisePropertyChanged("SelectedEvent");
            }
        }

        /// <summary>
        /// Payloads the tab selected execute.
        /// </summary>
        private void PayloadTabSelectedExecute()
        {
            // No property change is raised here, unlike RefreshEventPayloadCommandExecute.
            if (this.SelectedEvent != null && this.SelectedEvent.Arguments != null)
            {
                SelectedEvent.PayloadValues = SelectedEvent.Arguments.DumpToString("EventArgs");
            }
        }

        /// <summary>
        /// Clears the events execute.
        /// </summary>
        public void ClearEventsExecute()
        {
            // Subscriptions and the toggle state are left as they are, so logging continues if it
            // was on.
            EventDetailsCollection.Clear();
            EventExecutionSummaryCollection.Clear();
            SubscriptionTally = 0;
            PublishTally = 0;
            ExecutionTally = 0;
            UnSubscribeTally = 0;
        }

        /// <summary>
        /// Toggles the events execute.
        /// </summary>
        public void ToggleEventsExecute()
        {
            // The button text doubles as the logging state. Only the exact text "Pause Logging"
            // means subscribed; any other value takes the subscribe path.
            if (this.ToggleButtonContent == "Pause Logging")
            {
                UnSubScribeEvents();
                ToggleButtonContent = "Enable Logging";
                return;
            }

            SubscribeEvents();
            ToggleButtonContent = "Pause Logging";
        }

        /// <summary>
        /// Saves the events execute.
        /// </summary>
        public void SaveEventsExecute()
        {
            // Created on first use and kept, so later saves reopen the same dialog with its
            // previous FileName.
            if (saveFileDialog == null)
            {
                saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = "json files (*.json)|*.json|All files (*.*)|*.*";
                saveFileDialog.DefaultExt = "json";
                saveFileDialog.AddExtension = true;
                saveFileDialog.Title = "Save Events Log";
            }

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var file = new EventsFile(this);
                // WriteAllText replaces any existing file at the chosen path. The snapshot is
                // taken only after the user confirms with OK.
                File.WriteAllText(saveFileDialog.FileName, file.ToJson());
            }
        }

        public void LoadEventsExecute()
        {
            // Created on first use and kept for later loads, like the save dialog.
            if (openFileDialog == null)
            {
                openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "json files (*.json)|*.json|All files (*.*)|*.*";
                openFileDialog.DefaultExt = "json";
                openFileDialog.AddExtension = true;
                openFileDialog.Title = "Load Events Log";
            }

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Loading appends to the current log instead of replacing it, and tallies are
                // added: a PublishTally of 3 plus a file's 5 gives 8. Summary entries are appended
                // without merging by token. If the file lacks either list, ForEach is called on
                // null and throws. A read or parse failure propagates out of the command.
                var file = EventsFile.FromJson(File.ReadAllText(openFileDialog.FileName));
                file.EventDetailsCollection.ForEach(EventDetailsCollection.Add);
                file.EventExecutionSummaryCollection.ForEach(EventExecutionSummaryCollection.Add);
                SubscriptionTally += file.SubscriptionTally;
                PublishTally += file.PublishTally;
                ExecutionTally += file.ExecutionTally;
                UnSubscribeTally += file.UnSubscribeTally;
            }
        }

        /// <summary>
        /// Uns the sub scribe events.
        /// </summary>
        private void UnSubScribeEvents()
        {
            // Each Unsubscribe removes the subscription whose delegate targets the same handler
            // method on this instance, so these methods must match those in SubscribeEvents.
            this._eventAggregator.GetEvent<PrismSubscribeNotificationEvent>().Unsubscribe(PrismSubscribeNotificationEventHandler);
            this._eventAggregator.GetEvent<PrismUnSubscribeNotificationEvent>().Unsubscribe(PrismUnSubscribeNotificationEventHandler);
            this._eventAggregator.GetEvent<PrismPublishNotificationEvent>().Unsubscribe(PrismPublishNotificationEventHandler);
            this._eventAggregator.GetEvent<PrismSubscriberExecutionNotificationEvent>().Unsubscribe(PrismSubscriberExecutionNotificationEventHandler);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            SubscriptionTally = 0;
            PublishTally = 0;
            ExecutionTally = 0;
            UnSubscribeTally = 0;
            // This text is also the logging state that ToggleEventsExecute reads, so it must equal
            // the string compared there.
            ToggleButtonContent = "Pause Logging";
            EventDetailsCollection = new ObservableCollection<EventDetailViewModel>();
            EventExecutionSummaryCollection = new ObservableCollection<EventExecutionSummaryViewModel>();
            // The collections must exist before subscribing, because a notification can arrive
            // once the first subscription is in place and every handler adds to
            // EventDetailsCollection.
            SubscribeEvents();
        }

        public class EventsFile
        {
            public EventsFile(PrismEventDashBoardViewModel vm)
            {
                // ToList copies the lists, so later additions to the live collections do not alter
                // this snapshot; the items themselves are shared. A null vm gives null lists and
                // zero tallies.
                EventDetailsCollection = vm?.EventDetailsCollection?.ToList();
                EventExecutionSummaryCollection = vm?.EventExecutionSummaryCollection?.ToList();
                SubscriptionTally = vm?.SubscriptionTally ?? 0;
                PublishTally = vm?.PublishTally ?? 0;
                ExecutionTally = vm?.ExecutionTally ?? 0;
                UnSubscribeTally = vm?.UnSubscribeTally ?? 0;
            }

            private EventsFile()
            {

            }

            public List<EventDetailViewModel> EventDetailsCollection { get; set; }
            public List<EventExecutionSummaryViewModel> EventExecutionSummaryCollection { get; set; }
            public int SubscriptionTally { get; set; }
            public int PublishTally { get; set; }
            public int ExecutionTally { get; set; }
            public int UnSubscribeTally { get; set; }

            /// <summary>
            /// ReferenceLoopHandling.Ignore skips a property that refers back to an object already
            /// being written, instead of throwing. Arguments holds whatever payload was published,
            /// and its public members are written as well.
            /// </summary>
            public string ToJson()
            {
                return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                });
            }

            /// <summary>
            /// Arguments is typed object and no type names are written, so a loaded payload comes
            /// back as Json.NET token objects or primitive values, not its original type. Dumping
            /// it then shows those tokens.
            /// </summary>
            public static EventsFile FromJson(string json)
            {
                return JsonConvert.DeserializeObject<EventsFile>(json, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                });
            }
        }

        /// <summary>
        /// Subscribes the events.
        /// </summary>
        private void SubscribeEvents()
        {
            // PublisherThread makes each handler run synchronously on whatever thread published
            // the notification, which is why every handler marshals its collection change through
            // the dispatcher. These four handlers must match the ones passed to Unsubscribe in
            // UnSubScribeEvents.
            this._eventAggregator.GetEvent<PrismSubscribeNotificationEvent>().Subscribe(PrismSubscribeNotificationEventHandler, ThreadOption.PublisherThread);
            this._eventAggregator.GetEvent<PrismUnSubscribeNotificationEvent>().Subscribe(PrismUnSubscribeNotificationEventHandler, ThreadOption.PublisherThread);
            this._eventAggregator.GetEvent<PrismPublishNotificationEvent>().Subscribe(PrismPublishNotificationEventHandler, ThreadOption.PublisherThread);
            this._eventAggregator.GetEvent<PrismSubscriberExecutionNotificationEvent>().Subscribe(PrismSubscriberExecutionNotificationEventHandler, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// string goes in return out the last element in a dot separated text .
        /// </summary>
        /// <param name="input">The input.</param>
        private string lastDot(string input)
        {
            // Splits on every dot, so a name without dots comes back whole, and
            // System.Collections.Generic.List`1[System.Int32] gives "Int32]". A null input throws.
            return input.Split('.').Last();
        }

        /// <summary>
        /// Prisms the un subscribe notification event handler.
        /// </summary>
        /// <param name="args">The <see cref="PrismUnSubscribeNotificationEventArgs" /> instance containing the event data.</param>
        private void PrismUnSubscribeNotificationEventHandler(PrismUnSubscribeNotificationEventArgs args)
        {
            if (args != null)
            {
                UnSubscribeTally++;
                // EventName comes from the runtime type of EventObj, not the declared one, and is
                // empty when EventObj is null.
                var detail = new EventDetailViewModel { CallingMethod = args.CallingMethod, CallingClass = args.CallingClass, EventType = EventTypes.UnSubscribe, EventName = args.EventObj != null ? lastDot(args.EventObj.GetType().ToString()) : String.Empty };
                Helper.CurrentDispatcher.Invoke(() => { EventDetailsCollection.Add(detail); });
            }
        }

        /// <summary>
        /// Prisms the publish notification event handler.
        /// </summary>
        /// <param name="args">The <see cref="PrismPublishNotificationEventArgs" /> instance containing the event data.</param>
        private void PrismPublishNotificationEventHandler(PrismPublishNotificationEventArgs args)
        {
            if (args != null)
            {
                PublishTally++;
                var detail = new EventDetailViewModel { CallingMethod = args.CallingMethod, CallingClass = args.CallingClass, EventType = EventTypes.Publish, EventName = args.EventObj != null ? lastDot(args.EventObj.GetType().ToString()) : String.Empty };
                Helper.CurrentDispatcher.Invoke(() => { EventDetailsCollection.Add(detail); });
            }
        }

        /// <summary>
        /// Prisms the subscriber execution notification event handler.
        /// </summary>
        /// <param name="args">The <see cref="PrismSubscriberExecutionNotificationEventArgs" /> instance containing the event data.</param>
        private void PrismSubscriberExecutionNotificationEventHandler(PrismSubscriberExecutionNotificationEventArgs args)
        {
            if (args != null && args is not null)
            {
                this.ExecutionTally++;
                // TargetName is "Anonymous" whenever the delegate target is null. ModuleName and
                // Location are empty when TargetReference or its Method is null.
                var detail = new EventDetailViewModel
                {
                    Arguments = args.AppEventPayLoad,
                    Elapsed = args.Elapsed,
                    EventType = EventTypes.SubscriberExecution,
                    SubscriptionToken = args.SubscriptionToken,
                    EventName = args.EventObj != null ? lastDot(args.EventObj.GetType().ToString()) : String.Empty,
                    MethodName = args.TargetReference.Method.Name,
                    TargetName = args.TargetReference.Target != null ? args.TargetReference.Target.ToString() : "Anonymous",
                    ThreadingType = args.ThreadingType.ToString(),
                    ModuleName = args.TargetReference != null && args.TargetReference.Method != null && args.TargetReference.Method is not null ? args.TargetReference.Method.Module.Name : "",
                    Location = args.TargetReference != null && args.TargetReference.Method != null ? args.TargetReference.Method.Module.Assembly.Location : ""

                };
                // Handlers run on the publisher thread, so the detail is built there. The list add
                // and the summary update both go through Helper.CurrentDispatcher.Invoke, so the
                // bound collections change in one place. The tally above was already incremented
                // before this, outside the dispatcher.
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    this.EventDetailsCollection.Add(detail);
                    // Summaries are keyed by SubscriptionToken. The first execution of a token
                    // creates an entry with a counter of 1, and later ones update that entry. If a
                    // loaded file added a second entry with the same token, only the first match
                    // is ever updated.
                    if (this.EventExecutionSummaryCollection.Any(EventExecutionSummaryViewModel => EventExecutionSummaryViewModel.SubscriptionToken.Equals(args.SubscriptionToken)))
                    {
                        var item = this.EventExecutionSummaryCollection.First(EventExecutionSummaryViewModel => EventExecutionSummaryViewModel.SubscriptionToken.Equals(args.SubscriptionToken));
                        // Increment runs before the average is recomputed, so the divisor counts
                        // this execution and is never zero. Example: elapsed 4 then 6 gives total
                        // 10, counter 2, average 5.
                        item.Increment();

                        // The cast to long drops the fraction of each Elapsed before summing,
                        // while a new entry's ElapsedAverage keeps it. Example: 2.7 then 3.9 gives
                        // total 2 then 5, and average 2.7 then 2.5. ElapsedTotal and
                        // ElapsedAverage raise no change notification; only ExecuteCounter does.
                        item.ElapsedTotal = item.ElapsedTotal + (long)args.Elapsed;
                        item.ElapsedAverage = item.ElapsedTotal / (double)item.ExecuteCounter;
                    }
                    else
                    {
                        var es = new EventExecutionSummaryViewModel
                        {
                            SubscriptionToken = args.SubscriptionToken,
                            MethodName = detail.MethodName,
                            TargetName = detail.TargetName,
                            ElapsedTotal = (long)args.Elapsed,
                            ElapsedAverage = args.Elapsed,
                            ExecuteCounter = 1,
                        };
                        this.EventExecutionSummaryCollection.Add(es);
                    }
                });
            }
        }

        /// <summary>
        /// Prisms the subscribe notification event handler.
        /// </summary>
        /// <param name="args">The <see cref="PrismSubscribeNotificationEventArgs" /> instance containing the event data.</param>
        private void PrismSubscribeNotificationEventHandler(PrismSubscribeNotificationEventArgs args)
        {
            if (args != null)
            {
                if (args is not null)
                {
                    this.SubscriptionTally++;
                    // Subscription entries carry no calling class or method; those keep the empty
                    // defaults from the constructor.
                    var detail = new EventDetailViewModel { EventType = EventTypes.Subscription, EventName = args.EventObj != null ? lastDot(args.EventObj.GetType().ToString()) : String.Empty!, MethodName = args.TargetReference.Method.Name, TargetName = args.TargetReference.Target != null ? args.TargetReference.Target.ToString() : "Anonymous" };
                    Helper.CurrentDispatcher.Invoke(() => { EventDetailsCollection.Add(detail); });
                }
            }
        }
    }

    /// <summary>
    /// A class that encapsulates the event argument details of prism event data.
    ///One view of the event arguments for prism events strictly for use by the prism event dashboard
    /// </summary>
    public class EventDetailViewModel
    {
        /// <summary>
        /// Gets or sets the event time.
        /// </summary>
        /// <value>
        /// The event time.
        /// </value>
        public DateTime EventTime { get; set; }
        /// <summary>
        /// Gets or sets the elapsed.
        /// </summary>
        /// <value>
        /// The elapsed.
        /// </value>
        public double Elapsed { get; set; }
        /// <summary>
        /// Gets or sets the type of the event.
        /// </summary>
        /// <value>
        /// The type of the event.
        /// </value>
        public EventTypes EventType { get; set; }
        /// <summary>
        /// Gets or sets the name of the method.
        /// </summary>
        /// <value>
        /// The name of the method.
        /// </value>
        public string MethodName { get; set; }
        /// <summary>
        /// Gets or sets the name of the target.
        /// </summary>
        /// <value>
        /// The name of the target.
        /// </value>
        public string TargetName { get; set; }
        /// <summary>
        /// Gets or sets the name of the event.
        /// </summary>
        /// <value>
        /// The name of the event.
        /// </value>
        public string EventName { get; set; }


        /// <summary>
        /// Gets or sets the calling class.
        /// </summary>
        /// <value>
        /// The calling class.
        /// </value>
        public string CallingClass { get; set; }

        /// <summary>
        /// Gets or sets the calling method.
        /// </summary>
        /// <value>
        /// The calling method.
        /// </value>
        public string CallingMethod { get; set; }

        public object Arguments { get; set; }

        public string ModuleName { get; set; }

        public string Fullname { get; set; }
        
        public string Location { get; set; }

        public string ThreadingType { get; set; }

        /// <summary>
        /// Matches EventExecutionSummaryViewModel.SubscriptionToken, which keys the summary rows.
        /// </summary>
        public int SubscriptionToken { get; set; }

        public string PayloadValues { get; set; }

        /// <summary>
        /// Every object initializer in the dashboard calls this with no argument, so EventTime is
        /// stamped on the publisher thread before the detail reaches the dispatcher. Strings
        /// default to empty, but Arguments, ThreadingType and PayloadValues default to null. With
        /// another instance, members are copied by reference, Arguments included.
        /// </summary>
        public EventDetailViewModel(EventDetailViewModel? other = null)
        {
            // DateTime.Now is local time, and saved logs keep it as written.
            EventTime = other?.EventTime ?? DateTime.Now;
            Elapsed =  other?.Elapsed ?? 0;
            EventType = other?.EventType ?? EventTypes.None;
            MethodName =  other?.MethodName ?? "";
            TargetName = other?.TargetName ?? "";
            EventName =  other?.EventName ?? "";
            CallingClass =  other?.CallingClass ?? "";
            CallingMethod =  other?.CallingMethod ?? "";
            Arguments =  other?.Arguments ?? null!;
            ModuleName = other?.ModuleName ?? "";
            Fullname =  other?.Fullname ?? "";
            Location =  other?.Location ?? "";
            ThreadingType =  other?.ThreadingType ?? null!;
            SubscriptionToken =  other?.SubscriptionToken ?? 0;
            PayloadValues = other?.PayloadValues ?? null!;
        }
    }

    /// <summary>
    /// A Class that encapsulates the summary of execution of the methods of the targets of the subscriber.
    /// </summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class EventExecutionSummaryViewModel : BindableBase
    {
        /// <summary>
        /// The execute counter
        /// </summary>
        private int executeCounter;

        /// <summary>
        /// Gets or sets the executed event arguments.
        /// </summary>
        /// <value>
        /// The executed event arguments.
        /// </value>
        public PrismSubscriberExecutionNotificationEventArgs ExecutedEventArgs { get; set; }
        /// <summary>
        /// Gets or sets the subscription token.
        /// </summary>
        /// <value>
        /// The subscription token.
        /// </value>
        public int SubscriptionToken { get; set; }
        /// <summary>
        /// Gets or sets the execute counter.
        /// </summary>
        /// <value>
        /// The execute counter.
        /// </value>
        public int ExecuteCounter
        {
            get { return executeCounter; }
            set { SetProperty(ref executeCounter, value); }
        }

        /// <summary>
        /// Gets or sets the name of the method.
        /// </summary>
        /// <value>
        /// The name of the method.
        /// </value>
        public string MethodName { get; set; }

        /// <summary>
        /// Gets or sets the name of the target.
        /// </summary>
        /// <value>
        /// The name of the target.
        /// </value>
        public string TargetName { get; set; }

        /// <summary>
        /// Gets or sets the elapsed total.
        /// </summary>
        /// <value>
        /// The elapsed total.
        /// </value>
        public long ElapsedTotal { get; set; }

        /// <summary>
        /// Gets or sets the elapsed average.
        /// </summary>
        /// <value>
        /// The elapsed average.
        /// </value>
        public double ElapsedAverage { get; set; }

        /// <summary>
        /// lock guard
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// Increments this instance.
        /// </summary>
        public void Increment()
        {
            // Static lock object, so one lock is shared by every summary instance. It covers only
            // the counter; the caller updates ElapsedTotal and ElapsedAverage outside it.
            lock (lockObject)
            {
                ExecuteCounter = ExecuteCounter + 1;
            }
        }

    }
}
