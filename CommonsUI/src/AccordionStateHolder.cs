/*
 * Remembers the Expanded flag of each element of an accordion control and can put those flags back
 * later. The constructor records every element the control enumerates, then subscribes to
 * ExpandStateChanged so each later expand or collapse overwrites that element's entry.
 * RestoreState walks the control's elements again and reapplies any recorded flag inside a
 * BeginUpdate/EndUpdate pair.
 */
using System.Collections.Generic;
using DevExpress.XtraBars.Navigation;

namespace CommonsUI
{
    public class AccordionStateHolder
    {
        private readonly AccordionControl _control;
        private readonly Dictionary<AccordionControlElement, bool> _expandState = new Dictionary<AccordionControlElement, bool>();

        public AccordionStateHolder(AccordionControl control, IEqualityComparer<AccordionControlElement> comparer = null)
        {
            _control = control;
            if (comparer != null)
            {
                // The optional comparer decides which elements match a stored entry; without one,
                // the element type's own equality is used.
                _expandState = new Dictionary<AccordionControlElement, bool>(comparer);
            }
            _control.ForEachElement(StoreExpandState); //initial expand state

            _control.ExpandStateChanged += (obj, args) => StoreExpandState(((AccordionControlElementEventArgs)args).Element);
        }

        public void RestoreState()
        {
            using (new WaitCursor())
            {
                _control.BeginUpdate();
                _control.ForEachElement(x =>
                {
                    // Elements with no recorded entry keep their current state.
                    if (_expandState.ContainsKey(x))
                    {
                        x.Expanded = _expandState[x];
                    }
                });
                _control.EndUpdate();
                _control.Refresh();
            }
        }

        private void StoreExpandState(AccordionControlElement item)
        {
            if (_expandState.ContainsKey(item))
            {
                _expandState[item] = item.Expanded;
            }
            else
            {
                _expandState.Add(item, item.Expanded);
            }
        }
    }
}
