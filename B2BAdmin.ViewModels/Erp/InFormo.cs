/*
 * Row models of one ERP's tables, shown read-only. Most columns are strings, and only a few are
 * typed as decimal, int or DateTime. String columns sort and compare as text, so any arithmetic or
 * numeric ordering on them needs parsing first. Each model is keyed by its own string codes,
 * except the sync log, which uses a Guid.
 */
using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    // Tables of the InFormo ERP, shown read-only in the ERP pages.
    // A table without an id column is keyed by the columns that identify one of its rows.

    /// <summary>A promotion.</summary>
    public class InFormo_AkcijaModel
    {
        /// <summary>
        /// Broj alone is the key, so two rows with the same Broj count as the same row to anything
        /// keyed on it.
        /// </summary>
        [Key]
        public string Broj { get; set; }
        public string BrendSifra { get; set; }
        public string Naziv { get; set; }
        public string Opis { get; set; }
        public DateTime DatumOd { get; set; }
        public DateTime DatumDo { get; set; }
        public string GrupaSifra { get; set; }
        public decimal Kolicina { get; set; }
        public string KomSifra { get; set; }
        public DateTime Kreirana { get; set; }
        public string Lokacija { get; set; }
        public string RobaSifra { get; set; }
        public string StOpis { get; set; }
        public string Strana { get; set; }
        public string StSifra { get; set; }
        public string SviUsloviNeophodni { get; set; }
        public string Tip { get; set; }
        /// <summary>
        /// Vrednost is a string, so ordering by it is alphabetical: "10" sorts before "9".
        /// </summary>
        public string Vrednost { get; set; }
    }

    /// <summary>A country.</summary>
    public class InFormo_DrzavaModel
    {
        [Key]
        public string Id { get; set; }
        public string Naziv { get; set; }
        public string Opis { get; set; }
        public string Sifra { get; set; }
    }

    /// <summary>A client (komitent).</summary>
    public class InFormo_KomitentModel
    {
        [Key]
        public string Id { get; set; }
        public string Naziv { get; set; }
        public string PartnerId { get; set; }
        public string Adresa { get; set; }
        public string Grad { get; set; }
        public string Baza { get; set; }
        public string CarBr { get; set; }
        public string DANA_VALUTE { get; set; }
        /// <summary>
        /// DatumObrade is the only non-string column in this model. As a non-nullable DateTime, a
        /// missing value shows up as DateTime.MinValue.
        /// </summary>
        public DateTime DatumObrade { get; set; }
        public string Delatnost { get; set; }
        public string DRZAVA { get; set; }
        public string Email { get; set; }
        public string PDV { get; set; }
        public string PostanskiBroj { get; set; }
        public string PozivNaBroj { get; set; }
        public string RegBroj { get; set; }
        public string Sifoperat { get; set; }
        public string Sifra { get; set; }
        public string SifraDelatnosti { get; set; }
        public string Tel { get; set; }
        public string Veza { get; set; }
        public string VlasnikSifra { get; set; }
        public string VrstaSvojine { get; set; }
        public string Ziroracun { get; set; }
        public string Ziroracun1 { get; set; }
    }

    /// <summary>A client's price of an item.</summary>
    public class InFormo_KomitentCeneModel
    {
        /// <summary>
        /// KomSifra and RobaSifra together form the key, so each pair is unique while KomSifra
        /// alone can repeat across rows.
        /// </summary>
        [Key]
        public string KomSifra { get; set; }
        public string GrupaSifra { get; set; }
        public string GrupaNaziv { get; set; }
        public decimal Cena { get; set; }
        /// <summary>
        /// CenaBodovi is a string, unlike the neighbouring Cena and CenaSaRabatom, which are
        /// decimals.
        /// </summary>
        public string CenaBodovi { get; set; }
        public decimal CenaSaRabatom { get; set; }
        public string DanaValute { get; set; }
        public DateTime OdDatuma { get; set; }
        public decimal RabatAkcijski { get; set; }
        public decimal RabatOsnovni { get; set; }
        public string RobaNaziv { get; set; }
        public string RobaNazivKodKom { get; set; }
        [Key]
        public string RobaSifra { get; set; }
        public string RobaSifraKodKom { get; set; }
    }

    /// <summary>A delivery place of a client.</summary>
    public class InFormo_MestoIsporukeModel
    {
        /// <summary>
        /// Keyed by Sifra alone, so KomitentSifra may repeat across rows.
        /// </summary>
        [Key]
        public string Sifra { get; set; }
        public string KomitentSifra { get; set; }
        public string Ekspozitura { get; set; }
        public string Adresa { get; set; }
        public string Email { get; set; }
        public string Kontakt { get; set; }
        public string Mesto { get; set; }
        public string Ptt { get; set; }
        public string RadnaJedinica { get; set; }
    }

    /// <summary>A part of a composite item.</summary>
    public class InFormo_RobaKompozitniModel
    {
        /// <summary>
        /// pozicija and vr_sifra together form the key, so the same vr_sifra can appear under
        /// several pozicija values.
        /// </summary>
        [Key]
        public string pozicija { get; set; }
        public string opis { get; set; }
        public string vr_opis { get; set; }
        [Key]
        public string vr_sifra { get; set; }
    }

    /// <summary>An item (roba).</summary>
    public class InFormo_RobaModel
    {
        [Key]
        public string id { get; set; }
        public string unique_id { get; set; }
        public string name { get; set; }
        public string barcode { get; set; }
        public string category_id { get; set; }
        public decimal price { get; set; }
        /// <summary>
        /// status is an int but stock is a string, so stock values compare as text.
        /// </summary>
        public int status { get; set; }
        public string stock { get; set; }
        public string unit { get; set; }
        public decimal unitWeight { get; set; }
    }

    /// <summary>Special prices and margins of an item.</summary>
    public class InFormo_RobaPosebniModel
    {
        /// <summary>
        /// Every column here, the key included, is a string, so the model carries no numeric
        /// values.
        /// </summary>
        [Key]
        public string robaid { get; set; }
        public string procmarze { get; set; }
        public string nabcen { get; set; }
        public string KOMP { get; set; }
        public string OPIS { get; set; }
        public string prockala { get; set; }
        public string procrabata { get; set; }
    }

    /// <summary>The stock of an item at a location.</summary>
    public class InFormo_RobaStanjeModel
    {
        /// <summary>
        /// RobaSifra and LokacijaSifra together form the key, giving one row per item and location.
        /// Kolicina is a decimal but Rezervisano is a string, so combining the two needs
        /// Rezervisano parsed first.
        /// </summary>
        [Key]
        public string RobaSifra { get; set; }
        public decimal Kolicina { get; set; }
        public string Rezervisano { get; set; }
        [Key]
        public string LokacijaSifra { get; set; }
        public string LokacijaNaziv { get; set; }
    }

    /// <summary>An item group.</summary>
    public class InFormo_RobnaGrupaModel
    {
        /// <summary>
        /// id is the key. pripada is a plain string with no declared relation to another row's id.
        /// </summary>
        [Key]
        public string id { get; set; }
        public string sifra { get; set; }
        public string naziv { get; set; }
        public string opis { get; set; }
        public string pripada { get; set; }
        public string poreklo { get; set; }
        public string IdVlasnika { get; set; }
        public string R { get; set; }
        public string M { get; set; }
        public string POPUST { get; set; }
    }

    /// <summary>A run of the InFormo synchronisation.</summary>
    public class InFormo_SyncLogModel
    {
        /// <summary>
        /// The only model here keyed by a Guid rather than a string. Its create_date is
        /// non-nullable.
        /// </summary>
        [Key]
        public Guid uid { get; set; }
        public DateTime create_date { get; set; }
        public string sproc { get; set; }
        public string target_table { get; set; }
        public string result { get; set; }
    }
}
