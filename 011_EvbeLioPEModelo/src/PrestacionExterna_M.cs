/*
 * Carriers for benefit data from another source: seven lists of benefit records, details, replies,
 * severance payments and affiliate, periodic and embargo records, plus two small records that link
 * an employee and NUMVINCULACION to prescription dates or to a benefit code. The aliases map
 * Embargo_MPE, NovPeriodica_MPE and Afiliado_MPE to the _TO types of FendaNo.Modelo.PE.TO.
 */
using Embargo_MPE = FendaNo.Modelo.PE.TO.Embargo_MPE_TO;
using NovPeriodica_MPE = FendaNo.Modelo.PE.TO.NovPeriodica_MPE_TO;
using Afiliado_MPE = FendaNo.Modelo.PE.TO.Afiliado_MPE_TO;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionExterna_M
    {
        #region Propiedades

        /// <summary>
        /// None of the seven lists has an initializer, so any of them may be null when read.
        /// </summary>
        public List<PrestacionEconomica_MPE> PrestacionEconomicaLista { get; set; }

        public List<PrestacionInformacion_MPE> PrestacionInformacionLista { get; set; }

        public List<RespuestaPrestacion_MPE> RespuestaPrestacionLista { get; set; }

        public List<PagoCesantia_MCL> PagoCesantiaLista { get; set; }

        public List<Afiliado_MPE> AfiliadoLista { get; set; }

        public List<NovPeriodica_MPE> NovPeriodicaLista { get; set; }

        public List<Embargo_MPE> EmbargoLista { get; set; }

        #endregion




    }

    /// <summary>
    /// FECHACORTE and FECHAPRESCRIPCION are not nullable, so unset dates read DateTime.MinValue.
    /// </summary>
    public class VinculacionPrescripcion_MPE
    {
        #region Propiedades

        public decimal CODEMPLEADO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public DateTime FECHACORTE { get; set; }

        public DateTime FECHAPRESCRIPCION { get; set; }

        #endregion
    }
    public class VinculacionPrestacion_MPE
    {
        #region Propiedades

        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }

        public decimal CODPRESTACIONECONOMICA { get; set; }
      
        public string TIPO { get; set; }
        #endregion
    }


}
