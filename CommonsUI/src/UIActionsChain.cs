/*
 * Runs a list of synchronous UI actions in the order they were added, stopping at the first whose
 * Execute returns false. AddAction returns the chain itself so calls can be strung together. An
 * empty chain reports success.
 */
using System.Collections.Generic;

using NLog;

namespace CommonsUI
{
    public class UIActionsChain
    {
        private static readonly ILogger        Logger         = LogManager.GetCurrentClassLogger();
        private readonly        List<IUIAction> _chainOfActions = new ();

        public UIActionsChain AddAction(IUIAction chainElement)
        {
            this._chainOfActions.Add(chainElement);
            return this;
        }

        public bool Execute()
        {
            foreach (var action in _chainOfActions)
            {
                if (!action.Execute())
                    return false;
            }

            return true;
        }
        
    }
}
