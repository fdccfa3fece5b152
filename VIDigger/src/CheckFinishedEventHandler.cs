namespace VIDigger
{
    using System;

    /// <summary>Represents the method that will handle the FinishedCheck event of a control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A CheckFinishedEventArgs object that contains the event data.</param>
    public delegate void CheckFinishedEventHandler(object sender, EventArgs e);
}
