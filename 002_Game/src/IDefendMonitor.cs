/*
 * Pairs a change callback with an event carrying DefendMonitorChangedEventArgs for listeners that
 * track defend-monitor changes.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Sequences;
using Sequences.StatsPipeline;

namespace Game
{
    public interface IDefendMonitor
    {
        void OnDefendMonitorChanged();
        event System.EventHandler<DefendMonitorChangedEventArgs> DefendMonitorChangedEvent;
    }
}
