namespace VIDigger
{
    using System;
    /// <summary>Represents the method that will handle the AllChecksFinished event of a control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An EventArgs object that contains the event data.</param>
    public delegate void AllChecksFinishedEventHandler(object sender, EventArgs e);
}
