/*
 * Models the items that each carry a LohncodePerson tag, an id, a row number (Zeile), a code, four
 * label strings and an archived flag, plus optional integer foreign keys and a wage-code key. The
 * foreign keys and the key are not constructor arguments: they are attached afterwards through
 * chainable setter methods on VersicherungItemBase. Each concrete subclass fixes the tag and
 * decides how the code is formed, from null or empty to a value derived from the row number.
 * Consumers read everything back through IVersicherungItem, whose getters return null for any
 * foreign key or key that was never set.
 */
using Commons.API.i18n;

namespace Commons.API
{
    /// <summary>
    /// Serves only as a container for the nested types below; an instance of Data itself holds no
    /// state.
    /// </summary>
    public class Data
    {
        public Data() { }

        /// <summary>
        /// Pairs two integers; VersicherungItemBase reads only lohncodenr from it, to derive
        /// LohncodeNr.
        /// </summary>
        public interface ILohnCodeKey
        {
            int fk_lohncode { get; }
            int lohncodenr { get; }
        }
        /// <summary>
        /// The read surface of an item. The foreign-key setters live on VersicherungItemBase, not
        /// here, so code that holds only this interface can read the keys but not change them; only
        /// the four labels and Archiviert are writable through it.
        /// </summary>
        public interface IVersicherungItem : I18nBezeichnung
        {
            string Bezeichnung0 { get; set; }

            string Bezeichnung1 { get; set; }

            string Bezeichnung2 { get; set; }

            string Bezeichnung3 { get; set; }

            /// <summary>
            /// Set once by the concrete subclass's constructor and never changed afterwards.
            /// </summary>
            LohncodePerson Typ { get; }

            int Zeile { get; }

            string Code { get; }

            int VersicherungId { get; }

            /// <summary>
            /// Each GetFk... method returns null until the matching setter on VersicherungItemBase
            /// has been called with a value.
            /// </summary>
            int? GetFkDynAhv();

            int? GetFkDynFak();

            int? GetFkDynBvg();

            int? GetFkDynPk();

            int? GetFkDynQst();

            int? GetFkDynSuva();

            int? GetFkFirmaVers();

            ILohnCodeKey GetLohnCodeKey();

            bool Archiviert { get; set; }

            int? LohncodeNr { get; }
        }

        /// <summary>
        /// Holds the constructor values and the optional references that the chainable methods fill
        /// in later. Any instance is always one of the concrete subclasses, since the constructor
        /// is protected and the class is abstract.
        /// </summary>
        public abstract class VersicherungItemBase : IVersicherungItem
        {
            int? _fkDynAhv;
            int? _fkDynFak;
            int? _fkDynPk;
            int? _fkDynQst;
            int? _fkDynSuva;
            int? _fkDynBvg;
            int? _fkFirmaVers;
            /// <summary>
            /// Stays null until LohnCodeKey is called; LohncodeNr and GetLohnCodeKey both depend on
            /// it.
            /// </summary>
            ILohnCodeKey _lohncodeKey = null;

            /// <summary>
            /// Assigns the values as given, with no checks: code arrives null for AHV items and
            /// empty for KK items, and it arrives already suffixed for NBU items.
            /// </summary>
            protected VersicherungItemBase(LohncodePerson typ,
                                           int versId,
                                           int zeile,
                                           // ReSharper disable once InconsistentNaming
                                           string code,
                                           string bezeichnung0,
                                           string bezeichnung1,
                                           string bezeichnung2,
                                           string bezeichnung3)
            {
                this.Typ = typ;
                this.VersicherungId = versId;
                this.Code = code;
                this.Bezeichnung0 = bezeichnung0;
                this.Bezeichnung1 = bezeichnung1;
                this.Bezeichnung2 = bezeichnung2;
                this.Bezeichnung3 = bezeichnung3;
                this.Zeile = zeile;
            }

            public LohncodePerson Typ { get; }
            public int Zeile { get; }
            /// <summary>
            /// Virtual so that a subclass could compute it; the subclasses shown instead pass their
            /// computed value to this constructor.
            /// </summary>
            public virtual string Code { get; }

            public string Bezeichnung0 { get; set; }

            public string Bezeichnung1 { get; set; }

            public string Bezeichnung2 { get; set; }

            public string Bezeichnung3 { get; set; }

            public int VersicherungId { get; }
            /// <summary>
            /// Not set by the constructor, so every new item starts with false.
            /// </summary>
            public bool Archiviert { get; set; }

            /// <summary>
            /// Null when no key was attached; otherwise the key's lohncodenr. For example, after
            /// LohnCodeKey(k) with k.lohncodenr 410, this returns 410.
            /// </summary>
            public int? LohncodeNr => GetLohnCodeKey() == null ? default(int?) : GetLohnCodeKey().lohncodenr;

            /// <summary>
            /// Each setter stores its value and returns this typed as VersicherungItemBase, so
            /// calls chain, e.g. new BVGVersItem(...).FkDynBvg(5).LohnCodeKey(k); the chain's
            /// result must be cast back to reach the subclass type. Passing null clears the key
            /// again.
            /// </summary>
            public VersicherungItemBase FkFirmaVers(int? fk)
            {
                _fkFirmaVers = fk;
                return this;
            }

            public VersicherungItemBase FkDynBvg(int? fk)
            {
                _fkDynBvg = fk;
                return this;
            }

            public VersicherungItemBase FkDynAhv(int? fk)
            {
                _fkDynAhv = fk;
                return this;
            }

            public VersicherungItemBase FkDynFak(int? fk)
            {
                _fkDynFak = fk;
                return this;
            }

            public VersicherungItemBase FkDynPk(int? fk)
            {
                _fkDynPk = fk;
                return this;
            }

            public VersicherungItemBase FkDynQst(int? fk)
            {
                _fkDynQst = fk;
                return this;
            }
            public VersicherungItemBase FkDynSuva(int? fk)
            {
                _fkDynSuva = fk;
                return this;
            }

            /// <summary>
            /// Replaces any key set before; passing null makes LohncodeNr null.
            /// </summary>
            public VersicherungItemBase LohnCodeKey(ILohnCodeKey key)
            {
                _lohncodeKey = key;
                return this;
            }
            public int? GetFkDynAhv()
            {
                return _fkDynAhv;
            }

            public int? GetFkDynFak()
            {
                return _fkDynFak;
            }

            public int? GetFkDynPk()
            {
                return _fkDynPk;
            }

            public int? GetFkDynQst()
            {
                return _fkDynQst;
            }

            public int? GetFkDynSuva()
            {
                return _fkDynSuva;
            }
            public int? GetFkDynBvg()
            {
                return _fkDynBvg;
            }
            public int? GetFkFirmaVers()
            {
                return _fkFirmaVers;
            }
            public ILohnCodeKey GetLohnCodeKey()
            {
                return _lohncodeKey;
            }
            public override string ToString()
            {
                // Shows the runtime type name but only the first label, Bezeichnung0; the other
                // three labels are left out.
                return $"{GetType()}[VersicherungId:{VersicherungId}, Zeile:{Zeile}, Code:{Code}, Bezeichnung:{Bezeichnung0} ]";
            }
        }

        /// <summary>
        /// Passes null as the code, so Code and the code part of ToString are empty for these
        /// items.
        /// </summary>
        public class AHVVersItem : VersicherungItemBase
        {
            public AHVVersItem(int versId,
                                         int zeile,
                                         string bezeichnung0,
                                         string bezeichnung1,
                                         string bezeichnung2,
                                         string bezeichnung3) : base(LohncodePerson.AHV, versId, zeile, null, bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }

        /// <summary>
        /// Builds the code from the given code plus the zero-based row: code "X" with zeile 3 gives
        /// "X2", and zeile 1 gives "X0". A null code concatenates as empty, so it gives "2".
        /// </summary>
        public class NBUVersItem : VersicherungItemBase
        {
            public NBUVersItem(int versId,
                                         int zeile,
                                         // ReSharper disable once InconsistentNaming
                                         string code,
                                         string bezeichnung0,
                                         string bezeichnung1,
                                         string bezeichnung2,
                                         string bezeichnung3) : base(LohncodePerson.NBU, versId, zeile, code + (zeile - 1), bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }

        /// <summary>
        /// Adds nothing of its own; it only lets UVGZVersItem and KTGVersItem pass a fixed tag
        /// while keeping the code unchanged.
        /// </summary>
        public abstract class UVGZKTGBase : VersicherungItemBase
        {
            protected UVGZKTGBase(LohncodePerson typ,
                                  int versId,
                                  int zeile,
                                  // ReSharper disable once InconsistentNaming
                                  string code,
                                  string bezeichnung0,
                                  string bezeichnung1,
                                  string bezeichnung2,
                                  string bezeichnung3) : base(typ, versId, zeile, code, bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }

        /// <summary>
        /// Tagged UVGZ1 with the caller's code unchanged.
        /// </summary>
        public class UVGZVersItem : UVGZKTGBase
        {
            public UVGZVersItem(int versId,
                               int zeile,
                               // ReSharper disable once InconsistentNaming
                               string code,
                               string bezeichnung0,
                               string bezeichnung1,
                               string bezeichnung2,
                               string bezeichnung3)
                : base(LohncodePerson.UVGZ1, versId, zeile, code, bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }

        /// <summary>
        /// Tagged KTG1 with the caller's code unchanged.
        /// </summary>
        public class KTGVersItem : UVGZKTGBase
        {
            public KTGVersItem(int versId,
                               int zeile,
                               // ReSharper disable once InconsistentNaming
                               string code,
                               string bezeichnung0,
                               string bezeichnung1,
                               string bezeichnung2,
                               string bezeichnung3)
                : base(LohncodePerson.KTG1, versId, zeile, code, bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }

        /// <summary>
        /// Unlike the NBU, UVGZ and KTG items, this constructor takes the code before zeile.
        /// </summary>
        public class BVGVersItem : VersicherungItemBase
        {
            public BVGVersItem(int versId,
                               // ReSharper disable once InconsistentNaming
                               string code,
                               int zeile,
                               string bezeichnung0,
                               string bezeichnung1,
                               string bezeichnung2,
                               string bezeichnung3)
                : base(LohncodePerson.BVG, versId, zeile, code, bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }

        /// <summary>
        /// Like BVGVersItem, it takes the code before zeile and is tagged PK.
        /// </summary>
        public class PKVersItem : VersicherungItemBase
        {
            public PKVersItem(int versId,
                              // ReSharper disable once InconsistentNaming
                              string code,
                              int zeile,
                              string bezeichnung0,
                              string bezeichnung1,
                              string bezeichnung2,
                              string bezeichnung3)
                : base(LohncodePerson.PK, versId, zeile, code, bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }

        /// <summary>
        /// Passes string.Empty rather than null as the code, unlike AHVVersItem.
        /// </summary>
        public class KKVersItem : VersicherungItemBase
        {
            public KKVersItem(int versId,
                              int zeile,
                              string bezeichnung0,
                              string bezeichnung1,
                              string bezeichnung2,
                              string bezeichnung3)
                : base(LohncodePerson.KK, versId, zeile, string.Empty, bezeichnung0, bezeichnung1, bezeichnung2, bezeichnung3)
            {
            }
        }
    }
}
