/*
 * Collects LohncodeHistMappingModelEntry objects in a private list and answers filtered lookups
 * over them. AddEntry is the only way in, and every read returns either a new list or a single
 * element, so callers cannot change the stored list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Payroll.Model;

namespace MIVORIO.BIZ.Model
{
    public class LohncodeHistMappingModel
    {
        private readonly List<LohncodeHistMappingModelEntry> _mappings = new System.Collections.Generic.List<LohncodeHistMappingModelEntry>(); 

        public List<LohncodeHistMappingModelEntry> GetMappings() {
            return new List<LohncodeHistMappingModelEntry>(_mappings); //defensive Kopie
        }

        public LohncodeHistMappingModel AddEntry(LohncodeHistMappingModelEntry entry) {
            // Null entries are dropped silently; returning this lets calls be chained.
            if (entry != null)
                _mappings.Add(entry);
            return this;
        }

        public List<LohncodeHistMappingModelEntry> FindByUeberschussAndVersTyp(bool ueberschuss, List<int> versTypes) {
            return _mappings.Where(t => {
                // An entry matches only when IsUeberschuss equals the flag and VersTyp is set and
                // listed in versTypes, so an entry with a null VersTyp never matches.
                if(t.IsUeberschuss == ueberschuss)
                    if(t.VersTyp != null)
                        return versTypes.Contains((int) t.VersTyp);
                return false;
            }).ToList();
        }
        
        public LohncodeHistMappingModelEntry FindQSTEntry()
        {
            // Returns the first entry with the QST control, or null if there is none; any further
            // matches are ignored.
            return _mappings.FirstOrDefault(t => t.VersCtrl == LohncodePerson.HIT_LOHNART_QST);
        }
        
        public List<LohncodeHistMappingModelEntry> FindByVersCtrl(LohncodePerson versCtrl)
        {
            return _mappings.Where(t => t.VersCtrl == versCtrl).ToList();
        }
        
        public List<LohncodeHistMappingModelEntry> FindByVersCtrls(List<LohncodePerson> versCtrls)
        {
            return _mappings.Where(t => versCtrls.Contains(t.VersCtrl)).ToList();
        }
    }
}
