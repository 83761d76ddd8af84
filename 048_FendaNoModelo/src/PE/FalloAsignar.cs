/*
 * Declares flat records with upper-case property names, several of which have a PascalCase
 * counterpart elsewhere in this namespace. A manual factor entry comes either as a bare code,
 * factor and value triple or as a fuller item that adds value type, operation and reason. Two
 * code-and-text pairs list the operation types and value types. Assignment detail rows point at
 * FalloAsig_MPE through CODFALLOASIG. Document, criterion, observation and liquidation rows are
 * all keyed by CODPRESTACION.
 */
using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Holds only the code, factor and value; PrestacionFactorManualItem_M carries the same three
    /// plus TipoValor, TipoOperacion and Motivo.
    /// </summary>
    public class FactorManualRef_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public string CODFACTOR { get; set; }
        public decimal VALOR { get; set; }
      }

    public class PrestacionFactorManualItem_M
    {
        public decimal CodPrestacion { get; set; }

        public string CodFactor { get; set; }

        public decimal Valor { get; set; }

        /// <summary>
        /// TipoValor and TipoOperacion are free strings here, not the decimal codes used by
        /// FactorManualTipoValor_MPE and FactorManualTipoOperacion_MPE, so nothing in this type
        /// ties them to those lists.
        /// </summary>
        public string TipoValor { get; set; }

        public string TipoOperacion { get; set; }

        public string Motivo { get; set; }
    }

    public class FactorManualTipoOperacion_MPE
    {
        public decimal CODFACTORMANUALTIPOOPERACION { get; set; }
        public string FACTORMANUALTIPOOPERACION { get; set; }
    }

    public class FactorManualTipoValor_MPE
    {
        public decimal CODFACTORMANUALTIPOVALOR { get; set; }
        public string FACTORMANUALTIPOVALOR { get; set; }
    }
    public class FalloAsigDet_MPE
    {
        public decimal CODPRESTACION { get; set; }

        public decimal CODFALLOASIG { get; set; }

        public string USUARIO { get; set; }

        /// <summary>
        /// FECHA is a non-nullable DateTime, so a row built without it holds DateTime.MinValue.
        /// </summary>
        public DateTime FECHA { get; set; }

        public string USUARIOASIGNA { get; set; }
    }

    public class FalloAsig_MPE
    {
        public decimal CODFALLOASIG { get; set; }

        public string FALLOASIG { get; set; }
    }

    /// <summary>
    /// Holds the same five values as CriterioDocumentoFal_M, but two of them are named
    /// CODTIPODOCUMENTOPRE and CODCRITERIODOCUMENTO where that class uses CodTipoDocumento and
    /// CodCriterio, so the two types do not line up by name. CUMPLE is text, not a bool.
    /// </summary>
    public class FalloDocCriterio_MPE
    {
        public decimal CODPRESTACION { get; set; }

        public decimal CODTIPODOCUMENTOPRE { get; set; }

        public decimal CODCRITERIODOCUMENTO { get; set; }

        public string CUMPLE { get; set; }

        public decimal FASE { get; set; }
    }

    /// <summary>
    /// Row form of ObservacionDocumentoFallo with the same six values; it uses CODFALLODOCUMENTOOBS
    /// and OBSERVACIONES where that class uses CodFalloDocObs and Observacion.
    /// </summary>
    public class FalloDocumentoObs_MPE
    {

        public decimal CODFALLODOCUMENTOOBS { get; set; }

        public decimal CODPRESTACION { get; set; }

        public decimal CODTIPODOCUMENTO { get; set; }

        public string OBSERVACIONES { get; set; }

        public DateTime FECHA { get; set; }

        public string USUARIO { get; set; }
    }

    public class FalloDocumento_MPE
    {
        public decimal CODPRESTACION { get; set; }

        public decimal CODTIPODOCFALLO { get; set; }

        public string NOMBRE { get; set; }

        public string NOMBREORIGINAL { get; set; }

        public string RUTA { get; set; }

        /// <summary>
        /// ESVALIDO is text rather than a bool, like EsValido in DocumentoFallo.
        /// </summary>
        public string ESVALIDO { get; set; }
    }
    /// <summary>
    /// Row form of FalloLiquidacionViewModel. Each property here has a counterpart there whose name
    /// differs only in case. Every value except the two keys can be null, so an unset amount or
    /// date stays null rather than becoming zero.
    /// </summary>
    public class FalloLiquidacion_MPE
    {
        public decimal CODFALLOLIQUIDACION { get; set; }

        public decimal CODPRESTACION { get; set; }

        public decimal? DIASMORA { get; set; }

        public DateTime? FECHALIQMORA { get; set; }

        public decimal? TOTALCAPITAL { get; set; }

        public DateTime? FECHAFALLECIMIENTO { get; set; }

        public string FACTORSALARIAL { get; set; }

        public decimal? VALORFACSALARIAL { get; set; }

        public DateTime? FECHAINIMORA { get; set; }

        public DateTime? FECHADISJUEZ { get; set; }

        public decimal? TOTALINDEXACION { get; set; }

        public decimal? PORCENCOSTAS { get; set; }

        public decimal? VALORCOSTAS { get; set; }

        public string OBSERVACIONCOSTAS { get; set; }

        /// <summary>
        /// TIENECOSTAS is a nullable number, not a bool, like TieneCostas in Fallo_M and
        /// FalloLiquidacionViewModel.
        /// </summary>
        public decimal? TIENECOSTAS { get; set; }

        public decimal? TOTALCOSTAS { get; set; }

        public DateTime? FECHADTF { get; set; }

        public decimal? VALORDTF3 { get; set; }

        public decimal? SOLICUMPLIMIENTO { get; set; }

        public decimal? VALORDTF10 { get; set; }

        public DateTime? FECHAPAGODTF { get; set; }

        public decimal? TOTALDTF { get; set; }

        public decimal? PORCENIBC { get; set; }

        public decimal? INTERESCORRIENTE { get; set; }

        public decimal? TOTALIBC { get; set; }

        public decimal? TOTALLIQUIDACION { get; set; }

        public DateTime? FECHALIQUIDACION { get; set; }

        public decimal? VALORDTF { get; set; }

        public DateTime? FECHAFINMORA { get; set; }

        public DateTime? FECHANOTIFICACION { get; set; }

        public DateTime? FECHAPAGOPRES { get; set; }

        public decimal? ULTIMOSALARIO { get; set; }

        public decimal? CODIDENTIFICADORPP { get; set; }

        public decimal? VALORPAGOPP { get; set; }

        public decimal? NUMCESANTIAPP { get; set; }

        public DateTime? FECHAPAGOPP { get; set; }

        public string OBSERVACIONPP { get; set; }

        public DateTime? FECHACESANTIAPP { get; set; }
    }
}
