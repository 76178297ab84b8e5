namespace Telbeno.Lmo.AutoUpdater.BusinessLogic
{


    /// <summary>
    /// What runs of Word, Outlook and the research browser.
    /// </summary>
    public enum WordOutlookResearchbrowserProcessStatus
    {
        /// <summary>The process list could not be read.</summary>
        Unknown,
        /// <summary>None of them runs.</summary>
        None,
        /// <summary>One of them runs with a main window.</summary>
        Idle,
        /// <summary>They run without a main window.</summary>
        ForceIdle
    }
}
