namespace Welmetia.Timing;

/// <summary>
/// Compares the specified work item to a user-defined condition.
/// </summary>
public delegate bool WorkItemComparer(TimedWorkItem workItem);
