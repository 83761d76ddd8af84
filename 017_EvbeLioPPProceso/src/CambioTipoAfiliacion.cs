/*
 * Carries the data for an affiliation type change and builds it in three ways: by copying
 * arguments, from a Novedad_M, or from a Novedad_MFM. The mapping factories parse the affiliate
 * type and the homologated document type to int, copy the document number and court ruling fields,
 * and pad the residence city code with one leading zero when it is shorter than five characters.
 * Only the Novedad_M factory fills the contributor reference and relationship fields, and only
 * when the new type is 5.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.NTF.MD;
using System;

namespace EvbeLio.PP.Proceso
{
    public class CambioTipoAfiliacion
    {

        public int AffiliateType { get; set; }
        public int DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public int NewAffiliateType { get; set; }
        public string DocumentTypeCotCode { get; set; }
        public string DocumentNumberCotCode { get; set; }
        public string RelationshipCode { get; set; }
        public string JudicialOrder { get; set; }
        public string FolioNumber { get; set; }
        /// <summary>
        /// Nullable so the mapping factories can pass through a missing ruling date; the copying
        /// factory always sets a value.
        /// </summary>
        public DateTime? EmmisionDate { get; set; }   
        public string PossessionDate { get; set; }
        public string TownWorksCode { get; set; }
        public string ScaleGradeCode { get; set; }

        /// <summary>
        /// Copies each argument unchanged. EmmisionDate arrives as a non-nullable DateTime, so this
        /// path never leaves it null.
        /// </summary>
        public static CambioTipoAfiliacion AgregarCambioTipoAfiliacion(int AffiliateType, int DocumentType, string DocumentNumber,
            int NewAffiliateType, string DocumentTypeCotCode, string DocumentNumberCotCode, string RelationshipCode, string JudicialOrder,
            string FolioNumber, DateTime EmmisionDate, string PossesionDate, string TownWorksCode, string ScaleGradeCode)
        {
            CambioTipoAfiliacion cambioTipoAfiliacion = new CambioTipoAfiliacion()
            {
                AffiliateType = AffiliateType,
                DocumentNumber = DocumentNumber,
                DocumentType = DocumentType,
                NewAffiliateType = NewAffiliateType,
                DocumentNumberCotCode = DocumentNumberCotCode,
                DocumentTypeCotCode = DocumentTypeCotCode,
                RelationshipCode = RelationshipCode,
                JudicialOrder = JudicialOrder,
                FolioNumber = FolioNumber,
                EmmisionDate = EmmisionDate,
                PossessionDate = PossesionDate,
                TownWorksCode = TownWorksCode,
                ScaleGradeCode = ScaleGradeCode
            };

            return cambioTipoAfiliacion;
        }
        public static CambioTipoAfiliacion AgregarCambioTipoAfiliacion(Novedad_M novedad, decimal codTipoAfiliado,
                                                        AliasNumeroDetPrc aliasNumeroDetPrc, decimal nuevoCodipoAfiliado = (decimal)0)
        {
            // True only for a requested new type of 5. It gates the three reference fields below,
            // which stay empty for any other target; the relationship code uses the HOSPARPEN
            // table.
            bool cambiaAFBeneficiario = nuevoCodipoAfiliado != 0 && nuevoCodipoAfiliado == 5;
            CambioTipoAfiliacion cambioTipoAfiliacion = new CambioTipoAfiliacion()
            {
                AffiliateType = int.Parse(codTipoAfiliado.ToString())
            };
            // int.Parse throws when the homologated value is not an integer string, so a document
            // type without a numeric mapping stops the build here.
            cambioTipoAfiliacion.DocumentType = int.Parse(aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString()));            
            cambioTipoAfiliacion.DocumentNumber = novedad.NUMERODOCUMENTO.ToString();
            // Zero, the default, means no target was given, and the new type becomes 1.
            cambioTipoAfiliacion.NewAffiliateType = nuevoCodipoAfiliado != 0 ? (int)nuevoCodipoAfiliado : 1;
            cambioTipoAfiliacion.DocumentTypeCotCode = cambiaAFBeneficiario ? aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTOREF.ToString()) : string.Empty;
            cambioTipoAfiliacion.DocumentNumberCotCode = cambiaAFBeneficiario ? novedad.NUMERODOCUMENTOREF.ToString() : string.Empty;            
            cambioTipoAfiliacion.RelationshipCode = cambiaAFBeneficiario ? aliasNumeroDetPrc.Homologar("HOSPARPEN", novedad.CODPARENTESCO.ToString()) : string.Empty;
            cambioTipoAfiliacion.FolioNumber = string.Empty; 
            cambioTipoAfiliacion.JudicialOrder = novedad.FALLOJUDICIAL;
            cambioTipoAfiliacion.EmmisionDate = novedad.FECHAFALLO;            
            // The possession date stays null when POSESIONFECHA is null; otherwise it uses the
            // dd/MM/yyyy pattern.
            cambioTipoAfiliacion.PossessionDate = novedad.POSESIONFECHA?.ToString("dd/MM/yyyy");
            // 5001 becomes "05001"; only one zero is added, so 123 becomes "0123".
            cambioTipoAfiliacion.TownWorksCode = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString();
            cambioTipoAfiliacion.ScaleGradeCode = novedad.ESCALAFON;                                   
            return cambioTipoAfiliacion;
        }

        /// <summary>
        /// The Novedad_MFM variant never fills the contributor, relationship, folio, possession or
        /// scale grade fields. A null codTipoAfiliado turns into an empty string, and int.Parse
        /// then throws.
        /// </summary>
        public static CambioTipoAfiliacion AgregarCambioTipoAfiliacion(FendaNo.Modelo.FM.Novedad_MFM novedad, decimal? codTipoAfiliado,
                                                AliasNumeroDetPrc aliasNumeroDetPrc, DatosHosvital datosHosvital = null)
        {
            CambioTipoAfiliacion cambioTipoAfiliacion = new CambioTipoAfiliacion()
            {
                AffiliateType = int.Parse(codTipoAfiliado.ToString())
            };
            cambioTipoAfiliacion.DocumentType = int.Parse(aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString()));
            cambioTipoAfiliacion.DocumentNumber = novedad.NUMERODOCUMENTO.ToString();
            // When datosHosvital is given, its NUEVOTIPOAFILIACION text must parse as an int;
            // without it the new type defaults to 3.
            cambioTipoAfiliacion.NewAffiliateType = datosHosvital != null ? int.Parse(datosHosvital.NUEVOTIPOAFILIACION) : 3;
            cambioTipoAfiliacion.DocumentTypeCotCode = string.Empty;
            cambioTipoAfiliacion.DocumentNumberCotCode = string.Empty;
            cambioTipoAfiliacion.RelationshipCode = string.Empty;
            cambioTipoAfiliacion.FolioNumber = string.Empty;
            cambioTipoAfiliacion.JudicialOrder = novedad.FALLOJUDICIAL;
            cambioTipoAfiliacion.EmmisionDate = novedad.FECHAFALLO;            
            cambioTipoAfiliacion.PossessionDate = string.Empty;
            cambioTipoAfiliacion.TownWorksCode = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString();
            cambioTipoAfiliacion.ScaleGradeCode = string.Empty;
            return cambioTipoAfiliacion;
        }
    }
}
