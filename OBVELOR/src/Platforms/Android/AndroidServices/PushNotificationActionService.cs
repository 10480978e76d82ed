/*
 * Raises ActionTriggered with an action string, calling each subscribed handler in turn so that
 * one failing handler does not stop the rest. Failures are collected and thrown together as one
 * AggregateException after every handler has run. The event starts with a no-op handler, so it has
 * at least one subscriber.
 */
namespace OBVELOR.Platforms.Android.AndroidServices;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OBVELOR.Platforms.Android.Contracts;

public class PushNotificationActionService : IPushNotificationActionService {
    public event EventHandler<string>? ActionTriggered = (_, _) => { };

    /// <summary>
    /// Maps incoming action names to PushOnClickAction values; one entry is defined.
    /// </summary>
    private readonly Dictionary<string, PushOnClickAction> _actionMappings = new Dictionary<string, PushOnClickAction> {
        { "action_a", PushOnClickAction.ActionRedirect },
    };

    [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "All Exceptions are grouped and re-thrown after iteration.")]
    public void TriggerAction(string action) {
        try {
            var exceptions = new List<Exception>();

            var invocationList = this.ActionTriggered?.GetInvocationList();
            if (invocationList is not null) {
                foreach (var handler in invocationList) {
                    try {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                        // so the aggregate holds those wrappers and each real error is its
                        // InnerException.
                        handler.DynamicInvoke(this, action);
                    } catch (Exception ex) {
                        exceptions.Add(ex);
                    }
                }
            }

            if (exceptions.Any()) {
                throw new AggregateException(exceptions);
            }
        } catch (Exception) {
            throw;
        }
    }
}
