/*
 * Holds the data for a sancion mora process on a prestacion. The current liquidation and its
 * detail lines use the PrestacionLiquidacion types, while the previous liquidation uses the _H_
 * types. It also holds flags for which actions are allowed, a new SED payment date, and the answer
 * and payment-support files.
 */
using FendaNo.Modelo.PE;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionOTSancionMora_M
    {
        public PreOTSancionMora_MPE PreOTSancionMora { get; set; } = new PreOTSancionMora_MPE();
        public decimal CodPrestacion { get; set; }
        /// <summary>
        /// The liquidation objects and their detail lists have no initializer and start as null.
        /// PreOTSancionMora, RespuestaSolicitudArchivo and SoportePagoArchivoLista are created on
        /// construction.
        /// </summary>
        public PrestacionLiquidacion_MPE PrestacionLiquidacionActual { get; set; }
        public List<PrestacionLiquidacionDet_MPE> PrestacionLiquidacionDetListaActual { get; set; }
        public PreLiquidacion_H_MPE PrestacionLiquidacionAnterior { get; set; }
        public List<PreLiquidacionDet_H_MPE> PrestacionLiquidacionDetListaAnterior { get; set; }
        public bool PuedeGenerarYEnviarResultado { get; set; } 
        public bool PuedeReliquidar { get; set; }
        public string FinalizaProceso { get; set; }
        public DateTime? NuevaFechaPagoSED { get; set; }
        public PreOTSancionMoraArchivo_MPE RespuestaSolicitudArchivo { get; set; } = new PreOTSancionMoraArchivo_MPE();
        public List<PreOTSancionMoraArchivo_MPE> SoportePagoArchivoLista { get; set; } = new List<PreOTSancionMoraArchivo_MPE>();

        /// <summary>
        /// These four lower-case members are plain strings, and nothing in the class reads or sets
        /// them.
        /// </summary>
        public string generarReporteResultado { get; set; }
        public string aprobarParaPago { get; set; }
        public string reliquidar { get; set; }
        public string cargarSoportePago { get; set; }

    }

}
