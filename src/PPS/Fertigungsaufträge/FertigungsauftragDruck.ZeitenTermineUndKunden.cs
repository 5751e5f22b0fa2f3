/*
 * Copies production-order data into caller-supplied DataRow columns for printing: operation times,
 * the technology's article weight, scheduling dates, outsourced-service details, customer
 * quantities, delivery address, customer and document numbers, delivery lead time, and operation
 * start and end. Each static helper takes the target row plus optional DataColumns. A null column
 * is skipped, and for time columns the column's DataType (string or decimal) decides whether a
 * formatted text or a raw number is stored. Some blocks are switched on by bit flags in the
 * order's Druckoptionen. Shared formatting comes from MengenNKSFormat and
 * AktEinrichtung.MengenAngabenNKS_PPS. The helpers only read the order objects and write distinct
 * columns, so no call order between them is needed.
 */
using PPS.Fertigungsaufträge.Druckoptionen;
using PPS.Fertigungsaufträge.ProduktionbedarfListen;
using PPS.Planung;
using PPS.Planung.Arbeitsgänge;
using PPS.Planung.Technologien;
using PPS.Planung.Technologien.PositionenUndCollections;
using System;
using System.Data;
using System.Globalization;
using WindowsControlLibrary.Belege;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.SpecialControls.Einheiten;
using WindowsControlLibrary.ZephirEinrichtung;
using WaWi.Geschäftspartner;

namespace PPS.Fertigungsaufträge
{
    public abstract partial class FertigungsauftragDruck
    {
        /// <summary>
        /// Fills set-up, processing, machine, personnel, waiting and transition time columns for
        /// one order position. Each value comes from the operation's Zeitobjekt, or, on the ag ==
        /// null path, from the seconds stored in GelöschteFAPDaten, converted by
        /// WertEinheit.MinimierteZeitEinheit. Every value column has a matching unit column, and
        /// both are optional.
        /// </summary>
        public static void GetFertigungsauftragspositionZeitDaten(Fertigungsauftrag FEAuftrag, FertigungsauftragPosition FAP, DataRow Row,
                                                                  DataColumn DCTS, DataColumn DCTSEinheit,
                                                                  DataColumn DCTP, DataColumn DCTPEinheit,
                                                                  DataColumn DCTWP, DataColumn DCTWPEinheit,
                                                                  DataColumn DCTMP, DataColumn DCTMPEinheit,
                                                                  DataColumn DCWartezeit, DataColumn DCWartezeitEinheit,
                                                                  DataColumn DCÜbergangszeit, DataColumn DCÜbergangszeitEinheit)
        {
            // The three core arguments are mandatory and throw ArgumentNullException with a German
            // message. A missing time object further down is not an error and only ends the method
            // early.
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragspositionZeitDaten:\nFertigungsauftrag darf nicht leer sein.");
            if (FAP == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragspositionZeitDaten:\nFertigunsauftragposition darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragspositionZeitDaten:\nDatenzeile darf nicht leer sein.");

            // If any link from position to Zeitobjekt is missing, the method returns without
            // touching the row, so those columns keep whatever the row already held.
            if (FAP.TechPosition == null || FAP.TechPosition.Arbeitsgang == null || FAP.TechPosition.Arbeitsgang.Eigenleistung == null ||
                                            FAP.TechPosition.Arbeitsgang.Eigenleistung.Zeitobjekt == null)
                return;

            // Hidden positions produce no time data at all.
            if (FAP.IsHidden)
                return;

            PPS.Planung.Arbeitsgänge.Arbeitsgang ag = FAP.TechPosition.Arbeitsgang;
            Zeitobjekt zeit = ag.Eigenleistung.Zeitobjekt;

            #region Rüstzeit...
            // Set-up time (TS) is written only when the AGTA bit is set in Druckoptionen. For
            // example, with only AGTS set, this block is skipped but the processing blocks below
            // run.
            if ((FEAuftrag.Druckoptionen & (int)FADruckOptionen.AGTA) != 0)
            {
                if (DCTS != null)
                {
                    // The column's type decides the stored form. A string column gets formatted
                    // text, a decimal column gets the bare number, and any other type leaves the
                    // cell untouched.
                    if (DCTS.DataType == typeof(string))
                    {
                        // When a separate unit column exists, only the number is written here so
                        // the unit is not printed twice. Without one, the full WertEinheit string
                        // form is used.
                        if (DCTSEinheit != null)
                        {
                            // On the ag == null path, the deleted-position seconds are first
                            // reduced to the best-fitting time unit and then rounded to the
                            // configured PPS decimal places.
                            if (ag == null)
                                Row[DCTS] = FMath.Round(WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTA_InSekunden).Wert, AktEinrichtung.MengenAngabenNKS_PPS);
                            else
                                Row[DCTS] = zeit.TS == null ? string.Empty : zeit.TS.Wert.ToString(MengenNKSFormat);
                        }
                        else
                        {
                            if (ag == null)
                                Row[DCTS] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTA_InSekunden).ToString(MengenNKSFormat);
                            else
                                Row[DCTS] = zeit.TS == null ? string.Empty : zeit.TS.ToString(MengenNKSFormat);
                        }
                    }
                    else if (DCTS.DataType == typeof(decimal))
                    {
                        // Decimal columns get decimal.Zero for a missing TS, because an empty
                        // string cannot be stored in a decimal column.
                        if (ag == null)
                            Row[DCTS] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTA_InSekunden).Wert;
                        else
                            Row[DCTS] = zeit.TS == null ? decimal.Zero : zeit.TS.Wert;
                    }
                }

                // The unit column is filled independently of the value column, so a report can
                // show the unit even without the value.
                if (DCTSEinheit != null)
                {
                    if (ag == null)
                        Row[DCTSEinheit] = (WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTA_InSekunden).AktEinheit).ToString();
                    else
                        Row[DCTSEinheit] = zeit.TS == null ? string.Empty : zeit.TS.AktEinheit.ToString();
                }
            }
            #endregion

            #region Bearbeitungszeit...
            // The processing time column shows whichever of personnel time (TWP) and machine time
            // (TMP) is longer. This block and the two after it all depend on the AGTS bit.
            if ((FEAuftrag.Druckoptionen & (int)FADruckOptionen.AGTS) != 0)
            {
                // wert holds seconds and is used only on the ag == null path. The three
                // WertEinheit locals are used only when ag is set.
                decimal wert = 0;
                WertEinheit personalzeit = null;
                WertEinheit maschinenzeit = null;
                WertEinheit längereZeit = null;

                // Without an operation, the larger of the stored processing and machine seconds is
                // taken, e.g. max(600, 900) = 900 seconds.
                if (ag == null)
                    wert = Math.Max(FAP.GelöschteFAPDaten.ELTSBearb_InSekunden, FAP.GelöschteFAPDaten.ELTSMasch_InSekunden);
                else
                {
                    personalzeit = zeit.TWP;
                    maschinenzeit = zeit.TMP;
                }

                if (ag != null)
                {
                    // The WertEinheit > operator picks the larger time. On a tie the machine time
                    // wins, because only a strictly greater personnel time is chosen.
                    if (personalzeit != null && maschinenzeit != null)
                    {
                        if (personalzeit > maschinenzeit)
                            längereZeit = personalzeit;
                        else
                            längereZeit = maschinenzeit;
                    }
                    else
                    {
                        // With only one of the two times present, that one is used. If both are
                        // null, längereZeit stays null.
                        if (personalzeit != null)
                            längereZeit = personalzeit;
                        if (maschinenzeit != null)
                            längereZeit = maschinenzeit;
                    }
                }

                // If längereZeit is null on the ag path, no branch assigns DCTP and the cell keeps
                // its previous content, while the unit column further down is set to an empty
                // string.
                if (DCTP != null)
                {
                    if (DCTP.DataType == typeof(string))
                    {
                        if (DCTPEinheit != null)
                        {
                            if (ag == null)
                                Row[DCTP] = FMath.Round(WertEinheit.MinimierteZeitEinheit(wert).Wert, AktEinrichtung.MengenAngabenNKS_PPS);
                            else if (längereZeit != null)
                                Row[DCTP] = FMath.Round(längereZeit.Wert, AktEinrichtung.MengenAngabenNKS_PPS);
                        }
                        else
                        {
                            if (ag == null)
                                Row[DCTP] = WertEinheit.MinimierteZeitEinheit(wert).ToString(MengenNKSFormat);
                            else if (längereZeit != null)
                                Row[DCTP] = längereZeit.ToString(MengenNKSFormat);
                        }
                    }
                    else if (DCTP.DataType == typeof(decimal))
                    {
                        if (ag == null)
                            Row[DCTP] = WertEinheit.MinimierteZeitEinheit(wert).Wert;
                        else if (längereZeit != null)
                            Row[DCTP] = längereZeit.Wert;
                    }
                }

                // The unit here is taken from the same value chosen for DCTP, so value and unit
                // always belong together.
                if (DCTPEinheit != null)
                {
                    if (ag == null)
                        Row[DCTPEinheit] = WertEinheit.MinimierteZeitEinheit(wert).AktEinheit.ToString();
                    else
                        Row[DCTPEinheit] = längereZeit == null ? string.Empty : längereZeit.AktEinheit.ToString();
                }
            }
            #endregion

            #region Maschinenzeit...
            // Machine time comes from TMP, or from ELTSMasch_InSekunden on the ag == null path. A
            // missing TMP gives an empty string or zero, depending on the column type.
            if ((FEAuftrag.Druckoptionen & (int)FADruckOptionen.AGTS) != 0)
            {
                if (DCTMP != null)
                {
                    if (DCTMP.DataType == typeof(string))
                    {
                        if (DCTMPEinheit != null)
                        {
                            if (ag == null)
                                Row[DCTMP] = FMath.Round(WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSMasch_InSekunden).Wert, AktEinrichtung.MengenAngabenNKS_PPS);
                            else
                                Row[DCTMP] = zeit.TMP == null ? string.Empty : zeit.TMP.Wert.ToString(MengenNKSFormat);
                        }
                        else
                        {
                            if (ag == null)
                                Row[DCTMP] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSMasch_InSekunden).ToString(MengenNKSFormat);
                            else
                                Row[DCTMP] = zeit.TMP == null ? string.Empty : zeit.TMP.ToString(MengenNKSFormat);
                        }
                    }
                    else if (DCTMP.DataType == typeof(decimal))
                    {
                        if (ag == null)
                            Row[DCTMP] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSMasch_InSekunden).Wert;
                        else
                            Row[DCTMP] = zeit.TMP == null ? decimal.Zero : zeit.TMP.Wert;
                    }
                }

                if (DCTMPEinheit != null)
                {
                    if (ag == null)
                        Row[DCTMPEinheit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSMasch_InSekunden).AktEinheit.ToString();
                    else
                        Row[DCTMPEinheit] = zeit.TMP == null ? string.Empty : zeit.TMP.AktEinheit.ToString();
                }
            }
            #endregion

            #region Bearbeitungszeit...
            // Personnel time comes from TWP, or from ELTSBearb_InSekunden on the ag == null path,
            // and uses the same string, decimal and unit rules as the machine time block.
            if ((FEAuftrag.Druckoptionen & (int)FADruckOptionen.AGTS) != 0)
            {
                if (DCTWP != null)
                {
                    if (DCTWP.DataType == typeof(string))
                    {
                        if (DCTWPEinheit != null)
                        {
                            if (ag == null)
                                Row[DCTWP] = FMath.Round(WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSBearb_InSekunden).Wert, AktEinrichtung.MengenAngabenNKS_PPS);
                            else
                                Row[DCTWP] = zeit.TWP == null ? string.Empty : zeit.TWP.Wert.ToString(MengenNKSFormat);
                        }
                        else
                        {
                            if (ag == null)
                                Row[DCTWP] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSBearb_InSekunden).ToString(MengenNKSFormat);
                            else
                                Row[DCTWP] = zeit.TWP == null ? string.Empty : zeit.TWP.ToString(MengenNKSFormat);
                        }
                    }
                    else if (DCTWP.DataType == typeof(decimal))
                    {
                        if (ag == null)
                            Row[DCTWP] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSBearb_InSekunden).Wert;
                        else
                            Row[DCTWP] = zeit.TWP == null ? decimal.Zero : zeit.TWP.Wert;
                    }
                }

                if (DCTWPEinheit != null)
                {
                    if (ag == null)
                        Row[DCTWPEinheit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTSBearb_InSekunden).AktEinheit.ToString();
                    else
                        Row[DCTWPEinheit] = zeit.TWP == null ? string.Empty : zeit.TWP.AktEinheit.ToString();
                }
            }
            #endregion

            #region Wartezeit...
            // Waiting time (TQ) is not gated by any print option and is written whenever its
            // column is supplied.
            if (DCWartezeit != null)
            {
                if (DCWartezeit.DataType == typeof(string))
                {
                    // With a unit column and no TQ, a zero formatted with MengenNKSFormat is
                    // written, so the cell shows a number rather than staying empty.
                    if (DCWartezeitEinheit != null)
                    {
                        if (ag == null)
                            Row[DCWartezeit] = FMath.Round(WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTW_InSekunden).Wert, AktEinrichtung.MengenAngabenNKS_PPS);
                        else
                            Row[DCWartezeit] = zeit.TQ == null ? decimal.Zero.ToString(MengenNKSFormat) : zeit.TQ.Wert.ToString(MengenNKSFormat);
                    }
                    else
                    {
                        // Without a unit column and no TQ, a fixed literal text is written instead
                        // of a formatted WertEinheit.
                        if (ag == null)
                            Row[DCWartezeit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTW_InSekunden).ToString(MengenNKSFormat);
                        else
                            Row[DCWartezeit] = zeit.TQ == null ? "0,00 min" : zeit.TQ.ToString(MengenNKSFormat);
                    }
                }
                else if (DCWartezeit.DataType == typeof(decimal))
                {
                    if (ag == null)
                        Row[DCWartezeit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTW_InSekunden).Wert;
                    else
                        Row[DCWartezeit] = zeit.TQ == null ? decimal.Zero : zeit.TQ.Wert;
                }
            }

            // The unit column becomes empty when TQ is missing, even though the value column above
            // received a zero.
            if (DCWartezeitEinheit != null)
            {
                if (ag == null)
                    Row[DCWartezeitEinheit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTW_InSekunden).AktEinheit.ToString();
                else
                    Row[DCWartezeitEinheit] = zeit.TQ == null ? string.Empty : zeit.TQ.AktEinheit.ToString();
            }
            #endregion

            #region Übergangszeit...
            // Transition time (TT) mirrors the waiting time block exactly, including the ungated
            // output and the zero and literal fallbacks.
            if (DCÜbergangszeit != null)
            {
                if (DCÜbergangszeit.DataType == typeof(string))
                {
                    if (DCÜbergangszeitEinheit != null)
                    {
                        if (ag == null)
                            Row[DCÜbergangszeit] = FMath.Round(WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTT_InSekunden).Wert, AktEinrichtung.MengenAngabenNKS_PPS);
                        else
                            Row[DCÜbergangszeit] = zeit.TT == null ? decimal.Zero.ToString(MengenNKSFormat) : zeit.TT.Wert.ToString(MengenNKSFormat);
                    }
                    else
                    {
                        if (ag == null)
                            Row[DCÜbergangszeit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTT_InSekunden).ToString(MengenNKSFormat);
                        else
                            Row[DCÜbergangszeit] = zeit.TT == null ? "0,00 min" : zeit.TT.ToString(MengenNKSFormat);
                    }
                }
                else if (DCÜbergangszeit.DataType == typeof(decimal))
                {
                    if (ag == null)
                        Row[DCÜbergangszeit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTT_InSekunden).Wert;
                    else
                        Row[DCÜbergangszeit] = zeit.TT == null ? decimal.Zero : zeit.TT.Wert;
                }
            }

            if (DCÜbergangszeitEinheit != null)
            {
                if (ag == null)
                    Row[DCÜbergangszeitEinheit] = WertEinheit.MinimierteZeitEinheit(FAP.GelöschteFAPDaten.ELTT_InSekunden).AktEinheit.ToString();
                else
                    Row[DCÜbergangszeitEinheit] = zeit.TT == null ? string.Empty : zeit.TT.AktEinheit.ToString();
            }
            #endregion
        }

        /// <summary>
        /// Writes the single weight of the technology's base article, taken from its default
        /// variant, into a value column and a unit column.
        /// </summary>
        private static void GetFertigungsauftragTechnologieGewicht(Fertigungsauftrag FEAuftrag, DataRow Row,
                                                                   DataColumn DCAuftragTechnologieGewicht, DataColumn DCAuftragTechnologieGewichtWE)
        {
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragTechnologieGewicht:\nAuftrag darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragTechnologieGewicht:\nDatenzeile darf nicht leer sein.");

            #region Gewicht auf Auftrag...
            // The null-conditional chain makes a missing technology or base article end the method
            // with nothing written.
            WaWi.Artikel.Artikelstamm.Basisartikel BasisArtikel = FEAuftrag.Technologie?.BasisArtikel;
            WaWi.Artikel.Artikelstamm.Variante BasisArtikelDefaultVariante = BasisArtikel?.DefaultVariante;

            if (BasisArtikel != null)
            {
                // If the article exists but has no default variant or no single weight, zero with
                // the unit "g" is written, so the report always shows a weight for an existing
                // article.
                if (BasisArtikelDefaultVariante == null || BasisArtikelDefaultVariante.GewichtEinzel == null)
                {
                    if (DCAuftragTechnologieGewicht != null)
                        Row[DCAuftragTechnologieGewicht] = decimal.Zero;
                    if (DCAuftragTechnologieGewichtWE != null)
                        Row[DCAuftragTechnologieGewichtWE] = "g";
                }
                else
                {
                    // The unit column receives the AktEinheit object itself rather than a string,
                    // so the column's type must accept that value.
                    if (DCAuftragTechnologieGewicht != null)
                        Row[DCAuftragTechnologieGewicht] = BasisArtikel.DefaultVariante.GewichtEinzel.Wert;
                    if (DCAuftragTechnologieGewichtWE != null)
                        Row[DCAuftragTechnologieGewichtWE] = BasisArtikel.DefaultVariante.GewichtEinzel.AktEinheit;
                }
            }
            #endregion
        }

        /// <summary>
        /// Writes the creation date, scheduled start and end, requested start and end, the due date
        /// and its calendar week.
        /// </summary>
        private static void GetFertigungsauftragTermindaten(Fertigungsauftrag FEAuftrag, DataRow Row,
                                                            DataColumn DCAuftragErstelltAm, DataColumn DCAuftragFAStart,
                                                            DataColumn DCAuftragFAEnde, DataColumn DCAuftragWunschStart,
                                                            DataColumn DCAuftragWunschEnde, DataColumn DCTermin, DataColumn DCKalenderWoche)
        {
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragTermindaten:\nAuftrag darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragTermindaten:\nDatenzeile darf nicht leer sein.");

            #region Termine...
            // The creation date is stored as a short date string in the current culture, while the
            // other date columns receive DateTime values.
            if (DCAuftragErstelltAm != null)
                Row[DCAuftragErstelltAm] = FEAuftrag.AngelegtAm.Datum.ToShortDateString();
            // Each scheduled or requested date is written only when present; otherwise the cell is
            // left unchanged rather than cleared.
            if (DCAuftragFAStart != null && FEAuftrag.TerminierungManager.Terminierung.FaStart.HasValue)
                Row[DCAuftragFAStart] = FEAuftrag.TerminierungManager.Terminierung.FaStart;
            if (DCAuftragFAEnde != null && FEAuftrag.TerminierungManager.Terminierung.FaEnde.HasValue)
                Row[DCAuftragFAEnde] = FEAuftrag.TerminierungManager.Terminierung.FaEnde;
            if (DCAuftragWunschStart != null && FEAuftrag.WunschStart != null)
                Row[DCAuftragWunschStart] = FEAuftrag.WunschStart?.Datum;
            if (DCAuftragWunschEnde != null && FEAuftrag.WunschEnde != null)
                Row[DCAuftragWunschEnde] = FEAuftrag.WunschEnde?.Datum;
            // The due date and the calendar week both come from the scheduled end. Without a
            // scheduled end, neither column is written.
            if (FEAuftrag.TerminierungManager.Terminierung.FaEnde.HasValue)
            {
                if (DCTermin != null)
                    Row[DCTermin] = FEAuftrag.TerminierungManager.Terminierung.FaEnde.Value;
                if (DCKalenderWoche != null)
                {
                    // The week number follows the current culture's week rule and first day of
                    // week. For example, a Friday 1 January is week 1 under the FirstDay rule but
                    // week 53 of the prior year under FirstFourDayWeek.
                    Calendar cal = CultureInfo.CurrentCulture.Calendar;
                    int nKalenderWoche = cal.GetWeekOfYear(FEAuftrag.TerminierungManager.Terminierung.FaEnde.Value,
                                                           CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule,
                                                           CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
                    if (nKalenderWoche > 0)
                        Row[DCKalenderWoche] = nKalenderWoche;
                }
            }
            #endregion
        }

        /// <summary>
        /// Fills the columns for an outsourced-service position: the position id and number, the
        /// position kind text, the service article number and names, and the name of the supplier
        /// from the active costing.
        /// </summary>
        private static void GetFremdleistungsInformationen(FertigungsauftragPosition FAP, DataRow Row, DataColumn DCFapId, DataColumn DCFPositionNr,
                                                           DataColumn DCFLArtikelNr, DataColumn DCFLArtikelBez, DataColumn DCFLArtikelBez2,
                                                           DataColumn DCPositionArt, DataColumn DCFLKalkulierterLieferantBezeichnung)
        {
            if (FAP == null)
                throw new ArgumentNullException("Methode GetFremdleistungsInformationen:\nFertigunsauftragposition darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("Methode GetFremdleistungsInformationen:\nDatenzeile darf nicht leer sein.");
            // A position that is not outsourced is rejected with InvalidOperationException rather
            // than being skipped.
            if (!FAP.IstFremdfertigung)
                throw new InvalidOperationException("Methode GetFremdleistungsInformationen:\nKeine gültige Fremdleistungsposition übergeben.");

            #region Position...
            if (DCFapId != null)
                Row[DCFapId] = FAP.ID;
            // The position number gets a fixed suffix, e.g. position 3 is printed as "3-10".
            if (DCFPositionNr != null)
                Row[DCFPositionNr] = FAP.PositionsNummer + "-10";
            if (DCPositionArt != null)
                Row[DCPositionArt] = "Fremdleistung".Translate();
            #endregion

            // FLTechPos may be null. In that case the three article columns receive empty strings
            // instead of staying unset.
            FremdleistungTechPos FLTechPos = FAP.TechPosition?.FLTechPos;
            if (DCFLArtikelNr != null)
                Row[DCFLArtikelNr] = FLTechPos?.ArtikelNummer ?? "";
            if (DCFLArtikelBez != null)
                Row[DCFLArtikelBez] = FLTechPos?.ArtikelBezeichnung ?? "";
            if (DCFLArtikelBez2 != null)
                Row[DCFLArtikelBez2] = FLTechPos?.ArtikelBezeichnung2 ?? "";

            // The supplier lookup needs the order, its technology and an active costing. If any of
            // them is missing, the supplier column is left untouched.
            if (FAP.Auftrag != null && FAP.Auftrag.Technologie != null && FAP.Auftrag.Technologie.AktKalkulation != null)
            {
                // The costing bases are a non-generic list, so each item is cast. Entries of other
                // types are skipped.
                foreach (object item in FAP.Auftrag.Technologie.AktKalkulation.KalkulationsGrundlagen)
                {
                    var kalkGrundlagen = item as Planung.Technologien.Kalkulation.Datenklassen.KalkAGGrundlagen;
                    if (kalkGrundlagen == null)
                        continue;

                    // Only the costing entry for this position's technology position counts. If
                    // FLTechPos is null, no entry is filtered out and the last matching entry with
                    // a supplier decides the value.
                    if (FLTechPos != null && FLTechPos.TechPosID != kalkGrundlagen.TechnologiePositionID)
                        continue;

                    // A supplier ID of 0 means no supplier, and nothing is written for it.
                    if (kalkGrundlagen.KalkFremdleistung != null && DCFLKalkulierterLieferantBezeichnung != null && kalkGrundlagen.KalkFremdleistung.LieferantenID != 0)
                    {
                        // A Lieferant is constructed from the ID on every match, and its FirmBez1
                        // becomes the printed supplier name.
                        var lieferant = new WaWi.Geschäftspartner.Lieferant(kalkGrundlagen.KalkFremdleistung.LieferantenID);
                        Row[DCFLKalkulierterLieferantBezeichnung] = lieferant.FirmBez1;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the quantity assigned to a customer document, the extra quantity, the part of the
        /// order's actual quantity covering that assignment, and the difference between coverage
        /// and assigned quantity.
        /// </summary>
        private static void GetKundenmengenUndDifferenz(Fertigungsauftrag FEAuftrag, BelegZuordnung BZuo, DataRow Row, DataColumn DCBelegzuordnungsmenge, DataColumn DCZusatzmenge,
                                                        DataColumn DCIstMenge, DataColumn DCDifferenz)
        {
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetKundenmengenUndDifferenz:\nAuftrag darf nicht leer sein.");
            if (BZuo == null)
                throw new ArgumentNullException("Methode GetKundenmengenUndDifferenz:\nBelegzuordnung darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("Methode GetKundenmengenUndDifferenz:\nDatenzeile darf nicht leer sein.");

            // The actual quantity of the order's main position. It is null when there is no main
            // position, and then the coverage and difference columns stay unset.
            WertEinheit IstMengeAuftrag = FEAuftrag.HauptPosition?.IstMenge;
            var auftragsDeckung = new WertEinheit();

            // The assigned quantity is stored as a rounded number, while the extra quantity below
            // is stored as formatted text.
            if (DCBelegzuordnungsmenge != null && BZuo.Menge != null)
                Row[DCBelegzuordnungsmenge] = FMath.Round(BZuo.Menge.Wert, AktEinrichtung.MengenAngabenNKS_PPS);

            if (DCZusatzmenge != null && BZuo.ZusatzMenge != null)
                Row[DCZusatzmenge] = BZuo.ZusatzMenge.ToString(MengenNKSFormat);

            if (DCIstMenge != null && IstMengeAuftrag != null && BZuo.Menge != null)
            {
                // Coverage trace with 100 actual: an assignment of 30 is fully covered (30). An
                // assignment of 120 gets only the 100 actual. With 0 or a negative actual,
                // coverage is 0 in the actual quantity's unit.
                if (BZuo.Menge <= IstMengeAuftrag && IstMengeAuftrag.Wert != decimal.Zero)
                {
                    auftragsDeckung = BZuo.Menge;
                    // The remaining actual quantity is computed here but read again only in the
                    // null check of the difference block.
                    IstMengeAuftrag -= BZuo.Menge;
                }
                else if (IstMengeAuftrag.Wert > decimal.Zero)
                {
                    auftragsDeckung = IstMengeAuftrag;
                }
                else
                    auftragsDeckung = new WertEinheit(decimal.Zero, IstMengeAuftrag.AktEinheit);

                Row[DCIstMenge] = auftragsDeckung.ToString(MengenNKSFormat);

                // Difference = coverage − assigned. The examples above give 30 − 30 = 0, 100 − 120
                // = −20, and 0 − 30 = −30 when nothing was produced.
                if (DCDifferenz != null && BZuo.Menge != null && IstMengeAuftrag != null)
                {
                    Row[DCDifferenz] = (auftragsDeckung - BZuo.Menge).ToString(MengenNKSFormat);
                }
            }
        }

        /// <summary>
        /// Writes the customer delivery address from the document assignment.
        /// </summary>
        private static void GetKundenLieferAdresse(Fertigungsauftrag FEAuftrag, BelegZuordnung BZuo, DataRow Row, DataColumn DCLieferAdresse)
        {
            if (BZuo == null)
                throw new ArgumentNullException("GetKundenLieferAdresse:\nBelegzuordnung darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("GetKundenLieferAdresse:\nDatenzeile darf nicht leer sein.");

            // All three conditions must hold: the column exists, the address is non-empty, and the
            // KundenLieferAdresse print bit is set. Otherwise the cell is left unchanged.
            if (DCLieferAdresse != null && !string.IsNullOrEmpty(BZuo.KundenLieferAdresse) && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.KundenLieferAdresse) != 0)
                Row[DCLieferAdresse] = BZuo.KundenLieferAdresse;
        }

        /// <summary>
        /// Writes the customer name, the document number, the customer number, the delivery date
        /// and the order number taken from the assigned document.
        /// </summary>
        private static void GetKundennummern(BelegZuordnung BZuo, DataRow Row, DataColumn DCKundenbezeichnung, DataColumn DCBelegnummer, DataColumn DCKundennr,
                                             DataColumn DCKundenBez, DataColumn DCLiefertermin, DataColumn DCBestellnummer)
        {
            if (BZuo == null)
                throw new ArgumentNullException("Methode GetKundenummern:\nBelegzuordnung darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("Methode GetKundennummern:\nDatenzeile darf nicht leer sein.");

            if (DCKundenbezeichnung != null && BZuo.KundenBez != null)
                Row[DCKundenbezeichnung] = BZuo.KundenBez;

            // The document number is the short code of the document type followed directly by its
            // number, with no separator.
            if (DCBelegnummer != null)
                Row[DCBelegnummer] = BelegeToolkit.BelegTypKurzzeichen(BZuo.BelegTyp) + BZuo.BelegNummer.ToString();

            if (DCKundennr != null)
                Row[DCKundennr] = BZuo.KundenNummer.ToString();

            // The same KundenBez value goes into two columns. This one falls back to an empty
            // string when the name is null.
            if (DCKundenBez != null)
                Row[DCKundenBez] = BZuo.KundenBez == null ? string.Empty : BZuo.KundenBez.ToString();

            // Only the date part of the delivery date is stored, so any time of day is dropped.
            if (DCLiefertermin != null)
                Row[DCLiefertermin] = BZuo.Liefertermin.Datum.Date;

            if (DCBestellnummer != null)
                Row[DCBestellnummer] = BZuo.Beleg.BelegNummer2;
        }

        /// <summary>
        /// Writes the days left until the delivery date as text with the suffix " d".
        /// </summary>
        private static void GetLieferfristenZeitspanne(BelegZuordnung BZuo, DataRow Row, DataColumn DCLieferfrist)
        {
            if (BZuo == null)
                throw new ArgumentNullException("Methode GetLieferfristenZeitspanne:\nBelegzuordnung darf nicht leer sein.");
            if (Row == null)
                throw new ArgumentNullException("Methode GetLieferfristenZeitspanne:\nDatenzeile darf nicht leer sein.");

            if (DCLieferfrist != null)
            {
                // TimeSpan.Days truncates toward zero, so 2.5 days ahead gives "2 d", and a date
                // 1.5 days past gives "-1 d". The result depends on the time of the call.
                Row[DCLieferfrist] = BZuo.Liefertermin.Datum.Subtract(DateTime.Now).Days.ToString() + " d";
            }
        }

        /// <summary>
        /// Writes the scheduled start and end of one operation. With a given Arbeitsschritt the
        /// work step's own times are used instead of the whole operation's.
        /// </summary>
        private static void GetAgStartEnde(Fertigungsauftrag Fa, FertigungsauftragPosition Fap, Planung.Terminierung.Arbeitsschritt Arbeitsschritt, DataRow Row, DataColumn DCVon, DataColumn DCBis)
        {
            if (Row == null)
                throw new ArgumentNullException("Row");
            DateTime? von;
            DateTime? bis;

            // Without a work step, the scheduling manager resolves the times by the position's
            // technology position ID.
            if (Arbeitsschritt == null)
                Fa.TerminierungManager.GetAgStartEnde(Fap.TechPosID, out von, out bis);
            else
            {
                // Work-step times come only from an FlsTerminierung. For any other scheduling
                // type, both dates are null and nothing is written.
                var fls = Fa.TerminierungManager.Terminierung as Planung.Terminierung.FlsTerminierung.FlsTerminierung;
                if (fls != null)
                    fls.GetAgStartEnde(Fap, out von, out bis, Arbeitsschritt);
                else
                {
                    von = null;
                    bis = null;
                }
            }
            // Missing dates leave the cells unchanged, so a report sees DBNull or the previous
            // value, never a default date.
            if (DCVon != null && von.HasValue)
                Row[DCVon] = von.Value;

            if (DCBis != null && bis.HasValue)
                Row[DCBis] = bis.Value;
        }
    }
}
