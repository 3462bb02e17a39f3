/*
 * Translates a Language value into one of four numbered members of a multilingual item, then
 * either reads that member or writes it. Each kind of text has a getter pair and a setter pair.
 * The overload that takes an explicit Language holds the switch, and the shorter overload asks
 * CultureInfoProvider for the current language and forwards to it. The class keeps no state of its
 * own, so calls do not depend on one another and need no set order. The only outside input is the
 * current language that the short overloads read.
 */
using System;

namespace Commons.API.i18n
{
    /// <summary>
    /// Reads and writes the per-language slots of the I18n interfaces: slot 0 is German, 1 French,
    /// 2 Italian, 3 English. Every getter trims with SecureTrim and returns null when the item is
    /// null.
    /// </summary>
    public static class I18nUtils
    {
        /// <summary>
        /// Resolves the language from CultureInfoProvider on each call, so the result follows
        /// whichever language is current at that moment.
        /// </summary>
        public static string GetTyp(I18nTyp item) => GetTyp(item, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// The switch alone picks the slot, and item is not checked first. With a null item, the
        /// null-conditional operator skips both the member access and the SecureTrim call, and the
        /// method returns null without touching any member.
        /// </summary>
        public static string GetTyp(I18nTyp item, Language language)
        {
            // An unlisted language falls back to the German slot instead of throwing, so callers
            // always receive some text.
            switch (language)
            {
                case Language.DE:
                    return item?.Typ0.SecureTrim();
                // Worked case: with language FR the second case runs and returns the trimmed Typ1,
                // so a Typ1 of " Lohn " comes back as "Lohn".
                case Language.FR:
                    return item?.Typ1.SecureTrim();
                case Language.IT:
                    return item?.Typ2.SecureTrim();
                case Language.EN:
                    return item?.Typ3.SecureTrim();
                // The default also catches integers cast to Language that name no member, such as
                // (Language)99. Such a value reads Typ0 here, just as DE does.
                default:
                    return item?.Typ0.SecureTrim();
            }
        }

        /// <summary>
        /// Passing the language explicitly makes the result independent of CultureInfoProvider.
        /// This matters when one sequence of calls must read several items in the same language.
        /// </summary>
        public static string GetNotizen(I18nNotizen item) => GetNotizen(item, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// Only the chosen member is read. An item with Notizen2 set but Notizen3 empty gives the
        /// Italian text for IT only, and for EN it does not borrow text from another slot.
        /// </summary>
        public static string GetNotizen(I18nNotizen item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.Notizen0.SecureTrim();
                case Language.FR:
                    return item?.Notizen1.SecureTrim();
                case Language.IT:
                    return item?.Notizen2.SecureTrim();
                case Language.EN:
                    return item?.Notizen3.SecureTrim();
                default:
                    return item?.Notizen0.SecureTrim();
            }
        }

        /// <summary>
        /// GetComment and GetKommentar take different parameter types and read differently named
        /// members, Comment0..3 here and Kommentar0..3 there. A caller must use the one that
        /// matches the item's interface.
        /// </summary>
        public static string GetComment(I18nComment item) => GetComment(item, CultureInfoProvider.GetCurrent().Language);
        public static string GetComment(I18nComment item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.Comment0.SecureTrim();
                case Language.FR:
                    return item?.Comment1.SecureTrim();
                case Language.IT:
                    return item?.Comment2.SecureTrim();
                case Language.EN:
                    return item?.Comment3.SecureTrim();
                default:
                    return item?.Comment0.SecureTrim();
            }
        }

        /// <summary>
        /// Like every getter here, it reads the member again on each call and stores nothing in
        /// this class. A value written through SetReportname is therefore what the next read sees.
        /// </summary>
        public static string GetReportname(I18nReportname item) => GetReportname(item, CultureInfoProvider.GetCurrent().Language);
        public static string GetReportname(I18nReportname item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.Reportname0.SecureTrim();
                case Language.FR:
                    return item?.Reportname1.SecureTrim();
                case Language.IT:
                    return item?.Reportname2.SecureTrim();
                case Language.EN:
                    return item?.Reportname3.SecureTrim();
                default:
                    return item?.Reportname0.SecureTrim();
            }
        }

        public static string GetBemerkung(I18nBemerkung item) => GetBemerkung(item, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// Worked case: with IT the third case returns Bemerkung2. DE and any unlisted value both
        /// end on Bemerkung0, so they return the same text.
        /// </summary>
        public static string GetBemerkung(I18nBemerkung item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.Bemerkung0.SecureTrim();
                case Language.FR:
                    return item?.Bemerkung1.SecureTrim();
                case Language.IT:
                    return item?.Bemerkung2.SecureTrim();
                case Language.EN:
                    return item?.Bemerkung3.SecureTrim();
                default:
                    return item?.Bemerkung0.SecureTrim();
            }
        }

        /// <summary>
        /// The method name spells BuchungsText with a capital T, while the interface
        /// I18nBuchungstext and its members Buchungstext0..3 use a lower-case t. A text search for
        /// one spelling misses the other.
        /// </summary>
        public static string GetBuchungsText(I18nBuchungstext item) => GetBuchungsText(item, CultureInfoProvider.GetCurrent().Language);
        public static string GetBuchungsText(I18nBuchungstext item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.Buchungstext0.SecureTrim();
                case Language.FR:
                    return item?.Buchungstext1.SecureTrim();
                case Language.IT:
                    return item?.Buchungstext2.SecureTrim();
                case Language.EN:
                    return item?.Buchungstext3.SecureTrim();
                default:
                    return item?.Buchungstext0.SecureTrim();
            }
        }

        /// <summary>
        /// A null item gives null, so a caller that needs text must handle null as well as whatever
        /// the chosen member holds.
        /// </summary>
        public static string GetKommentar(I18nKommentar item) => GetKommentar(item, CultureInfoProvider.GetCurrent().Language);
        public static string GetKommentar(I18nKommentar item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.Kommentar0.SecureTrim();
                case Language.FR:
                    return item?.Kommentar1.SecureTrim();
                case Language.IT:
                    return item?.Kommentar2.SecureTrim();
                case Language.EN:
                    return item?.Kommentar3.SecureTrim();
                default:
                    return item?.Kommentar0.SecureTrim();
            }
        }

        /// <summary>
        /// The GetBezeichnung overloads differ only in parameter type, so the compiler picks one by
        /// the static type of the argument. An argument that converts to both I18nBezeichnung and
        /// I18nBezeichnungLowerCase needs a cast to choose between them.
        /// </summary>
        public static string GetBezeichnung(I18nBezeichnung item) => GetBezeichnung(item, CultureInfoProvider.GetCurrent().Language);
        public static string GetBezeichnung(I18nBezeichnung item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.Bezeichnung0.SecureTrim();
                case Language.FR:
                    return item?.Bezeichnung1.SecureTrim();
                case Language.IT:
                    return item?.Bezeichnung2.SecureTrim();
                case Language.EN:
                    return item?.Bezeichnung3.SecureTrim();
                default:
                    return item?.Bezeichnung0.SecureTrim();
            }
        }
        /// <summary>
        /// Same mapping as the overload above, but against the lower-case bezeichnung0..3 members
        /// of I18nBezeichnungLowerCase.
        /// </summary>
        public static string GetBezeichnung(I18nBezeichnungLowerCase item) => GetBezeichnung(item, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// This overload keeps the same case order and the same German default as the
        /// I18nBezeichnung version. Moving an item from one interface to the other changes only
        /// which members are read.
        /// </summary>
        public static string GetBezeichnung(I18nBezeichnungLowerCase item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.bezeichnung0.SecureTrim();
                case Language.FR:
                    return item?.bezeichnung1.SecureTrim();
                case Language.IT:
                    return item?.bezeichnung2.SecureTrim();
                case Language.EN:
                    return item?.bezeichnung3.SecureTrim();
                default:
                    return item?.bezeichnung0.SecureTrim();
            }
        }

        /// <summary>
        /// The getter is spelled GetKuerzel, while the interface, its members and the setter
        /// SetKürzel use Kürzel. Searches must cover both spellings.
        /// </summary>
        public static string GetKuerzel(I18nKürzel item) => GetKuerzel(item, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// Unlike the other getters, an unlisted language throws ArgumentOutOfRangeException here
        /// instead of falling back to the German slot.
        /// </summary>
        public static string GetKuerzel(I18nKürzel item, Language language)
        {
            // The null-conditional calls still yield null for a null item with DE, FR, IT or EN,
            // while an unlisted language throws even when the item is null.
            switch (language)
            {
                case Language.DE:
                    return item?.Kürzel0.SecureTrim();
                case Language.FR:
                    return item?.Kürzel1.SecureTrim();
                case Language.IT:
                    return item?.Kürzel2.SecureTrim();
                case Language.EN:
                    return item?.Kürzel3.SecureTrim();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }



        /// <summary>
        /// NoneReason0..3 are read the same way Typ0..3 are read in GetTyp. For EN the fourth
        /// member, NoneReason3, is returned.
        /// </summary>
        public static string GetNoneReason(I18nNoneReason item) => GetNoneReason(item, CultureInfoProvider.GetCurrent().Language);
        public static string GetNoneReason(I18nNoneReason item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.NoneReason0.SecureTrim();
                case Language.FR:
                    return item?.NoneReason1.SecureTrim();
                case Language.IT:
                    return item?.NoneReason2.SecureTrim();
                case Language.EN:
                    return item?.NoneReason3.SecureTrim();
                default:
                    return item?.NoneReason0.SecureTrim();
            }
        }

        /// <summary>
        /// Worked case: if the current language is FR and GehaltNebenleistungen1 is " Auto ", this
        /// short overload returns "Auto".
        /// </summary>
        public static string GetGehaltNebenleistungen(I18nGehaltNebenleistungen item) => GetGehaltNebenleistungen(item, CultureInfoProvider.GetCurrent().Language);
        public static string GetGehaltNebenleistungen(I18nGehaltNebenleistungen item, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    return item?.GehaltNebenleistungen0.SecureTrim();
                case Language.FR:
                    return item?.GehaltNebenleistungen1.SecureTrim();
                case Language.IT:
                    return item?.GehaltNebenleistungen2.SecureTrim();
                case Language.EN:
                    return item?.GehaltNebenleistungen3.SecureTrim();
                default:
                    return item?.GehaltNebenleistungen0.SecureTrim();
            }
        }


        /// <summary>
        /// The setters trim the value and write only the slot for the chosen language; the other
        /// three slots are left unchanged.
        /// </summary>
        public static void SetBezeichnung(this I18nBezeichnung item, string bez) => SetBezeichnung(item, bez, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// Setters have no fallback slot, so an unlisted language throws
        /// ArgumentOutOfRangeException. A null item is dereferenced directly, unlike in the
        /// getters.
        /// </summary>
        public static void SetBezeichnung(this I18nBezeichnung item, string bez, Language language)
        {
            // Each case assigns once and then breaks, so exactly one member changes per call. The
            // item is changed in place and nothing is returned.
            switch (language)
            {
                case Language.DE:
                    item.Bezeichnung0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Bezeichnung1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Bezeichnung2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Bezeichnung3 = bez.SecureTrim();
                    break;
                // Unlike the getters, this default rejects values such as (Language)99 instead of
                // writing Bezeichnung0. A stray language value therefore cannot overwrite the
                // German text.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Writes the lower-case bezeichnung0..3 members; the slot choice is the same as for
        /// I18nBezeichnung.
        /// </summary>
        public static void SetBezeichnung(this I18nBezeichnungLowerCase item, string bez) => SetBezeichnung(item, bez, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// Both SetBezeichnung pairs are extension methods, so item.SetBezeichnung(text) works. The
        /// other setters lack the this modifier and must be called as I18nUtils.SetKürzel(item,
        /// text) and so on.
        /// </summary>
        public static void SetBezeichnung(this I18nBezeichnungLowerCase item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.bezeichnung0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.bezeichnung1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.bezeichnung2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.bezeichnung3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }



        /// <summary>
        /// The value for every language goes through SecureTrim, so a round trip returns the
        /// trimmed form, for example " AHV " is read back as "AHV".
        /// </summary>
        public static void SetKürzel(I18nKürzel item, string bez) => SetKürzel(item, bez, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// SetKürzel and GetKuerzel both throw on an unlisted language. This makes the Kürzel kind
        /// the only one where reading and writing reject the same language values.
        /// </summary>
        public static void SetKürzel(I18nKürzel item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Kürzel0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Kürzel1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Kürzel2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Kürzel3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// To fill all four languages, call once per Language. A single call through the short
        /// overload fills only the member for the current language.
        /// </summary>
        public static void SetKommentar(I18nKommentar item, string bez) => SetKommentar(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetKommentar(I18nKommentar item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Kommentar0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Kommentar1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Kommentar2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Kommentar3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// For an unlisted language the default case throws before any assignment runs, so the item
        /// is left exactly as it was.
        /// </summary>
        public static void SetBuchungsText(I18nBuchungstext item, string bez) => SetBuchungsText(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetBuchungsText(I18nBuchungstext item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Buchungstext0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Buchungstext1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Buchungstext2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Buchungstext3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Worked case: SetBemerkung(item, " Bonus ", Language.FR) stores "Bonus" in Bemerkung1. A
        /// later GetBemerkung(item, Language.DE) still returns whatever Bemerkung0 held.
        /// </summary>
        public static void SetBemerkung(I18nBemerkung item, string bez) => SetBemerkung(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetBemerkung(I18nBemerkung item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Bemerkung0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Bemerkung1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Bemerkung2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Bemerkung3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// No value can be written under an unlisted language, yet GetReportname reads Reportname0
        /// for such a language. A read can therefore return German text for a language that could
        /// never be written.
        /// </summary>
        public static void SetReportname(I18nReportname item, string bez) => SetReportname(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetReportname(I18nReportname item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Reportname0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Reportname1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Reportname2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Reportname3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The short overload reads the current language at the moment of the write. If the current
        /// language changes between a short-overload write and a short-overload read, the read uses
        /// a different member than the write did.
        /// </summary>
        public static void SetComment(I18nComment item, string bez) => SetComment(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetComment(I18nComment item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Comment0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Comment1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Comment2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Comment3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static void SetNotizen(I18nNotizen item, string bez) => SetNotizen(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetNotizen(I18nNotizen item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Notizen0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Notizen1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Notizen2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Notizen3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// After SetTyp(item, text, Language.DE), GetTyp returns the trimmed text both for DE and
        /// for any unlisted language, because both read Typ0.
        /// </summary>
        public static void SetTyp(I18nTyp item, string bez) => SetTyp(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetTyp(I18nTyp item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.Typ0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.Typ1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.Typ2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.Typ3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Worked case: with language EN the fourth case assigns NoneReason3, which is the member
        /// GetNoneReason returns for EN.
        /// </summary>
        public static void SetNoneReason(I18nNoneReason item, string bez) => SetNoneReason(item, bez, CultureInfoProvider.GetCurrent().Language);
        public static void SetNoneReason(I18nNoneReason item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.NoneReason0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.NoneReason1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.NoneReason2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.NoneReason3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static void SetGehaltNebenleistungen(I18nGehaltNebenleistungen item, string bez) => SetGehaltNebenleistungen(item, bez, CultureInfoProvider.GetCurrent().Language);
        /// <summary>
        /// Worked case: SetGehaltNebenleistungen(item, " Auto ", Language.IT) stores "Auto" in
        /// GehaltNebenleistungen2. GetGehaltNebenleistungen returns that member for IT, and members
        /// 0, 1 and 3 are left as they were.
        /// </summary>
        public static void SetGehaltNebenleistungen(I18nGehaltNebenleistungen item, string bez, Language language)
        {
            switch (language)
            {
                case Language.DE:
                    item.GehaltNebenleistungen0 = bez.SecureTrim();
                    break;
                case Language.FR:
                    item.GehaltNebenleistungen1 = bez.SecureTrim();
                    break;
                case Language.IT:
                    item.GehaltNebenleistungen2 = bez.SecureTrim();
                    break;
                case Language.EN:
                    item.GehaltNebenleistungen3 = bez.SecureTrim();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
