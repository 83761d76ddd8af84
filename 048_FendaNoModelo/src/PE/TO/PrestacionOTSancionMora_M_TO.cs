/*
 * Groups one SancionMora case: its sanction record, the current liquidation with detail lines, the
 * previous liquidation from the _H types, flags and files. The sanction record, response file and
 * support file list start as new instances, so they are non-null on a fresh object. Both
 * liquidations and their detail lists start null.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTSancionMora_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public PreOTSancionMora_MPE_TO PreOTSancionMora { get; set; } = new PreOTSancionMora_MPE_TO();
        public PrestacionLiquidacion_MPE_TO PrestacionLiquidacionActual { get; set; }
        public List<PrestacionLiquidacionDet_MPE_TO> PrestacionLiquidacionDetListaActual { get; set; }
        public PreLiquidacion_H_MPE_TO PrestacionLiquidacionAnterior { get; set; }
        public List<PreLiquidacionDet_H_MPE_TO> PrestacionLiquidacionDetListaAnterior { get; set; }
        public bool PuedeGenerarYEnviarResultado { get; set; }
        public bool PuedeReliquidar { get; set; }
        public string FinalizaProceso { get; set; }
        public DateTime? NuevaFechaPagoSED { get; set; }
        public PreOTSancionMoraArchivo_MPE_TO RespuestaSolicitudArchivo { get; set; } = new PreOTSancionMoraArchivo_MPE_TO();
        public List<PreOTSancionMoraArchivo_MPE_TO> SoportePagoArchivoLista { get; set; } = new List<PreOTSancionMoraArchivo_MPE_TO>();

        /// <summary>
        /// These four lowercase-named strings are separate from the two bool flags above, and
        /// nothing keeps the strings and the flags consistent.
        /// </summary>
        public string generarReporteResultado { get; set; }
        public string aprobarParaPago { get; set; }
        public string reliquidar { get; set; }
        public string cargarSoportePago { get; set; }
    }
}
