namespace EvbeLio.PP.Proceso.CetilService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://webservices.cetil.minhacienda.gov.co/EntradaCancelarCertificacion")]
    public enum TipoMotivoCancelacionTipoMotivoCancelacion {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("90_75_30")]
        Item90_75_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("80_75_30")]
        Item80_75_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("97_75_30")]
        Item97_75_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_75_30")]
        Item100_75_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("70_120_10")]
        Item70_120_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("75_120_10")]
        Item75_120_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("30_120_10")]
        Item30_120_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20_120_10")]
        Item20_120_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15_120_10")]
        Item15_120_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10_120_10")]
        Item10_120_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("40_120_10")]
        Item40_120_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_50_10")]
        Item100_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10_50_10")]
        Item10_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("120_50_10")]
        Item120_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("140_50_10")]
        Item140_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("150_50_10")]
        Item150_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15_50_10")]
        Item15_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20_50_10")]
        Item20_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("30_50_10")]
        Item30_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("40_50_10")]
        Item40_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("70_50_10")]
        Item70_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("75_50_10")]
        Item75_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("80_50_10")]
        Item80_50_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_50_20")]
        Item100_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("70_50_20")]
        Item70_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15_50_20")]
        Item15_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20_50_20")]
        Item20_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("140_50_20")]
        Item140_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("80_50_20")]
        Item80_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("75_50_20")]
        Item75_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("150_50_20")]
        Item150_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("40_50_20")]
        Item40_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("30_50_20")]
        Item30_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10_50_20")]
        Item10_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("120_50_20")]
        Item120_50_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("80_75_20")]
        Item80_75_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("90_75_20")]
        Item90_75_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_75_20")]
        Item100_75_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("97_75_20")]
        Item97_75_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_75_10")]
        Item100_75_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("97_75_10")]
        Item97_75_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("90_75_10")]
        Item90_75_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("80_75_10")]
        Item80_75_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("70_120_30")]
        Item70_120_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("30_120_30")]
        Item30_120_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15_120_30")]
        Item15_120_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("75_120_30")]
        Item75_120_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10_120_30")]
        Item10_120_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("40_120_30")]
        Item40_120_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20_120_30")]
        Item20_120_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("140_75_10")]
        Item140_75_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_80_10")]
        Item100_80_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("150_75_10")]
        Item150_75_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("140_75_20")]
        Item140_75_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_80_20")]
        Item100_80_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("150_75_20")]
        Item150_75_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("140_75_30")]
        Item140_75_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("100_80_30")]
        Item100_80_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("150_75_30")]
        Item150_75_30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10_40_10")]
        Item10_40_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("30_40_10")]
        Item30_40_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20_40_10")]
        Item20_40_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("75_40_10")]
        Item75_40_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15_40_10")]
        Item15_40_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("70_40_10")]
        Item70_40_10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20_40_20")]
        Item20_40_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("30_40_20")]
        Item30_40_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("70_40_20")]
        Item70_40_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10_40_20")]
        Item10_40_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("75_40_20")]
        Item75_40_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15_40_20")]
        Item15_40_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20_120_20")]
        Item20_120_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15_120_20")]
        Item15_120_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("70_120_20")]
        Item70_120_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10_120_20")]
        Item10_120_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("30_120_20")]
        Item30_120_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("75_120_20")]
        Item75_120_20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("40_120_20")]
        Item40_120_20,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://webservices.cetil.minhacienda.gov.co/InformacionVinculacion")]
    public enum TipoNovedadCertificacionTipoNovedadCertificacion {
        
        /// <remarks/>
        LABORAL,
        
        /// <remarks/>
        INTERRUPCION,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://webservices.cetil.minhacienda.gov.co/InformacionVinculacion")]
    public enum tipoTipoNombramientoDocenteCodTipoNombramientoDocente {
        
        /// <remarks/>
        P,
        
        /// <remarks/>
        V,
        
        /// <remarks/>
        I,
        
        /// <remarks/>
        T,
        
        /// <remarks/>
        C,
    }
}
