/*
 * Data shapes for a TNS integration, in which every field is a string except amounts and rates,
 * which are decimals. IntegracionTNS_MHG bundles four documents: Disponibilidad,
 * RegistroPresupuestal, Definitiva and Comprobante. Fields such as numdisponib, numregistro,
 * definitiva and numComprobante carry the numbers of other documents as strings. Three classes
 * create their row lists in the constructor. RespuestaTNSDisponibilidad and DetalleTNS carry
 * success flags and response text.
 */
using System.Collections.Generic;

namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// A header with rows. Dates, numbers and periods are all strings, so their format is set by
    /// whoever fills them.
    /// </summary>
    public class DisponibilidadTNS_MHG
    {
        public string codprefijo { get; set; }

        public string numero { get; set; }

        public string fecha { get; set; }

        public string periodo { get; set; }

        public string documento { get; set; }

        public string numresol { get; set; }

        public string codsolicito { get; set; }

        public string coddependencia { get; set; }

        public string retendoc { get; set; }

        public string codproyecto { get; set; }

        public string concepto { get; set; }

        public string objeto { get; set; }

        public string asentar { get; set; }

        public List<ItemDisponibilidad> itemsdisp { get; set; }

        /// <summary>
        /// Starts itemsdisp as an empty list rather than null, so Add works on a new instance, but
        /// the setter can still replace it with null.
        /// </summary>
        public DisponibilidadTNS_MHG()
        {
            itemsdisp = new List<ItemDisponibilidad>();
        }
    }

    /// <summary>
    /// Refers back to a disponibilidad through numdisponib and has no row list of its own.
    /// </summary>
    public class RegistroPresupuestalTNS_MHG
    {
        public string codprefijo { get; set; }

        public string numero { get; set; }

        public string fecha { get; set; }

        public string numdisponib { get; set; }

        public string codbenefic { get; set; }

        public string tipocontrato { get; set; }

        public string asentar { get; set; }
    }
    /// <summary>
    /// Refers to other documents through the numregistro and comprobante strings.
    /// </summary>
    public class DefinitivaTNS_MHG
    {
        public string codprefijo { get; set; }

        public string numero { get; set; }

        public string fecha { get; set; }

        public string numregistro { get; set; }

        public string comprobante { get; set; }

        public string asentar { get; set; }
    }
    /// <summary>
    /// Uses camelCase names such as codPrefijo, unlike the all-lowercase codprefijo in the headers
    /// above, so any case-sensitive name mapping treats them as different keys.
    /// </summary>
    public class ComprobanteTNS_MHG
    {
        /// <summary>
        /// itemsComp starts empty, so rows can be added right after construction.
        /// </summary>
        public ComprobanteTNS_MHG()
        {
            itemsComp = new List<ItemComprobante>();
        }

        public string codComp { get; set; }

        public string codPrefijo { get; set; }

        public string numero { get; set; }

        public string fecha { get; set; }

        public string periodo { get; set; }

        public string codArea { get; set; }

        public string observacion { get; set; }

        public List<ItemComprobante> itemsComp { get; set; }
    }

    /// <summary>
    /// Not part of IntegracionTNS_MHG. It links to other documents through the definitiva and
    /// numComprobante strings and holds its own descuentos.
    /// </summary>
    public class EgresoGiroTNS_MHG
    {
        /// <summary>
        /// descuentos is never null right after construction.
        /// </summary>
        public EgresoGiroTNS_MHG()
        {
            descuentos = new List<DescuentoEgreso>();
        }

        public string codPrefijo { get; set; }

        public string numero { get; set; }

        public string fecha { get; set; }

        public string periodo { get; set; }

        public string codTercero { get; set; }

        public string definitiva { get; set; }

        public string numComprobante { get; set; }

        public string tipoPago { get; set; }

        public string codBanco { get; set; }

        public string observacion { get; set; }

        public List<DescuentoEgreso> descuentos { get; set; }
    }

    /// <summary>
    /// Amounts and rates are decimals, and nothing here fixes whether fifteen percent is stored as
    /// 15 or 0.15.
    /// </summary>
    public class DescuentoEgreso
    {
        public string codConcepto { get; set; }

        public string codTercero { get; set; }

        public decimal valor { get; set; }

        public decimal baseRet { get; set; }

        public decimal porcRet { get; set; }

        public decimal porcIva { get; set; }
    }

    /// <summary>
    /// Has no constructor, so all four parts start as null and each must be set or checked before
    /// use.
    /// </summary>
    public class IntegracionTNS_MHG
    {
        public DisponibilidadTNS_MHG Disponibilidad { get; set; }

        public RegistroPresupuestalTNS_MHG RegistroPresupuestal { get; set; }

        public DefinitivaTNS_MHG Definitiva { get; set; }

        public ComprobanteTNS_MHG Comprobante { get; set; }
    }

    /// <summary>
    /// One row of itemsdisp, in which total is the only decimal field.
    /// </summary>
    public class ItemDisponibilidad
    {
        public string codrubro { get; set; }

        public decimal total { get; set; }

        public string codmeta { get; set; }

        public string uniejec { get; set; }

        public string producto { get; set; }

        public string bpin { get; set; }

        public string prodane { get; set; }

        public string fuentrecurso { get; set; }
    }

    /// <summary>
    /// One row of itemsComp. valorTra and valorTraniif are set independently, and nothing here
    /// keeps them in step.
    /// </summary>
    public class ItemComprobante
    {
        public string codCuenta { get; set; }

        public string codTercero { get; set; }
        public string observacion { get; set; }

        public decimal valorTra { get; set; }

        public decimal valorTraniif { get; set; }

        public string tipocd { get; set; }

        public decimal ivaGasto { get; set; }

        public string tipoDocum { get; set; }

        public string nroDocum { get; set; }

        public string codCentro { get; set; }

        public decimal baseRet { get; set; }

        /// <summary>
        /// Spelled porCret here but porcRet in DescuentoEgreso, so a name-based mapping treats them
        /// as different fields.
        /// </summary>
        public decimal porCret { get; set; }

        public decimal porcIva { get; set; }

        public string codTipoIca { get; set; }

        public string codConcDian { get; set; }
    }

    /// <summary>
    /// Holds the overall success and text, plus the registrosItemsDocumento and asentadoDocumento
    /// lists, which stay null unless set.
    /// </summary>
    public class RespuestaTNSDisponibilidad
    {
        public bool success { get; set; }
        public string response { get; set; }
        public List<DetalleTNS> registrosItemsDocumento { get; set; }
        public List<DetalleTNS> asentadoDocumento { get; set; }
    }

    /// <summary>
    /// Holds the same success and response pair as the outer result, once per list entry.
    /// </summary>
    public class DetalleTNS
    {
        public bool success { get; set; }
        public string response { get; set; }
    }
}
