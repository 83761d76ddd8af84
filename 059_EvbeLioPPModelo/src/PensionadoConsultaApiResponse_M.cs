/*
 * Bundles a pensioner lookup's reply: pension and prestación, its acts, a ruling lookup, document
 * lists, payroll-reversal observations and a reversal document. The aliased PE names resolve to
 * the FendaNo.Modelo.PE types.
 */
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using PensionActo_MPE = FendaNo.Modelo.PE.PensionActo_MPE;
using PrestacionDocPension_MPE = FendaNo.Modelo.PE.PrestacionDocPension_MPE;
using TipoDocumentoPre_MPE = FendaNo.Modelo.PE.TipoDocumentoPre_MPE;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoConsultaApiResponse_M
    {
        public PensionPrestacion_M PensionPrestacion { get; set; }

        public List<PensionActo_MPE> PensionActoLista { get; set; }

        public PensionadoConsultaFallo PensionadoConsultaFallo { get; set; }

        /// <summary>
        /// The three document lists are read as Item1, Item2 and Item3 of the tuple.
        /// </summary>
        public Tuple<List<PrestacionDocPension_MPE>, List<TipoDocumentoPre_MPE>, List<PreOtroDocumentoItem_M>> TuplaDocumentoListas { get; set; }

        public List<ObservacionReversarNomina> ObservacionReversarLista { get; set; }

        public ReversarNominaDoc_MPP ReversarNominaDoc { get; set; }
    }

}
