namespace B2BAdmin.Models
{
    // Rows of the Calculus ERP read to fill the ERP configuration drop-downs.

    /// <summary>A client group in Calculus.</summary>
    public class Calculus_GrupeKomitenta
    {
        public string GroupIdentifier { get; set; }
        public string GroupName { get; set; }
    }

    /// <summary>An organisational unit (warehouse) in Calculus.</summary>
    public class Calculus_PodaciOrgJed
    {
        public int? ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A price list type in Calculus.</summary>
    public class Calculus_TipoviCenovnika
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A document type in Calculus.</summary>
    public class Calculus_VrstaDokumenta
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A value of an item attribute in Calculus.</summary>
    public class Calculus_VrednostiSvojstavaArtikla
    {
    }
}
