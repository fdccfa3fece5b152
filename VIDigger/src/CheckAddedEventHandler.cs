namespace VIDigger
{
    using System;

    //Represents the method that will handle the CheckAdded event of a control.
    //
    //Parameters:
    //  sender: The source of the event.
    //  e: A CheckAddedEventArgs object that contains the event data.
    public delegate void CheckAddedEventHandler(object sender,EventArgs e);
}
