/*
 * Groups request and response shapes for several operations under one container,
 * IntegracionFinanciaNet_MHG, whose six properties are all null until set. The request types carry
 * dates and strings, and AplicacionCartera_MHG also carries a list of discount rows that its
 * constructor creates empty. Each response is either a list of result rows whose fields are all
 * strings, or a single bool.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.HG.Modelo
{
   public class IntegracionFinanciaNet_MHG
    {
        public LiquidacionCartera_MHG LiquidacionCartera { get; set; }
        public RetiroNomina_MHG RetiroNomina { get; set; }
        public RespuestaLiquidacionCartera RespuestaLiquidacionCartera { get; set; }
        public RespuestaAplicacionCartera RespuestaAplicacionCartera { get; set; }
        public RespuestaRetiroNomina RespuestaRetiroNomina { get; set; }
        public AplicacionCartera_MHG AplicacionCartera{ get; set; }
    }

    public class AplicacionCartera_MHG
    {
        public AplicacionCartera_MHG()
        {
            listaDescuentos = new List<ListaDescuentos_MHG>();
        }
        /// <summary>
        /// This batch-level date is non-nullable and reads DateTime.MinValue if never set, while
        /// each discount row has its own nullable fechaRecaudo that can stay null.
        /// </summary>
        public DateTime fechaRecaudo { get; set; }
        public List<ListaDescuentos_MHG> listaDescuentos { get; set; }
        public class ListaDescuentos_MHG
        {
            public DateTime? fechaRecaudo { get; set; }
            public string identificacionEmpleado { get; set; }
            public string identificadorCartera { get; set; }
            /// <summary>
            /// The discount amount is a decimal, while the two identifying fields on the row are
            /// strings.
            /// </summary>
            public decimal descuento { get; set; }
        }
    }

    /// <summary>
    /// This class has no constructor, so its three DateTime fields stay DateTime.MinValue unless
    /// the caller sets them.
    /// </summary>
    public class LiquidacionCartera_MHG
    {
        public DateTime fechaRecaudo { get; set; }
        public DateTime proyeccionCuotasDesde { get; set; }
        public DateTime proyeccionCuotasHasta { get; set; }
        public string cedulaEmpleado { get; set; }
        public string tipoLiquidacion { get; set; }
    }
    public class RetiroNomina_MHG
    {
        public DateTime fechaRetiro{ get; set; }
        public string cedulaEmpleado { get; set; }
        public string causalRetiro { get; set; }
    }
    public class RespuestaLiquidacionCartera
    {
        public LiquidacionCartera liquidacionCartera { get; set; }
        /// <summary>
        /// This nested type is separate from LiquidacionCartera_MHG; from outside it is named
        /// RespuestaLiquidacionCartera.LiquidacionCartera.
        /// </summary>
        public class LiquidacionCartera
        {
            public LiquidacionCartera()
            {
                listaResultados = new List<ListaResultados_MHG>();
            }
            public List<ListaResultados_MHG> listaResultados { get; set; }
            public class ListaResultados_MHG
            {
                public string cedula { get; set; }
                /// <summary>
                /// The date and the three amounts below are strings, so a caller must parse them
                /// before comparing or adding, for example "1500.00" to 1500.00m.
                /// </summary>
                public string fechaRecaudo { get; set; }
                public string lineaCredito { get; set; }
                public string numeroCartera { get; set; }
                public string valorCapital { get; set; }
                public string valorIntereses { get; set; }
                public string valorSeguros { get; set; }
            }
        }
    }
    public class RespuestaAplicacionCartera
    {
        public bool aplicacionCartera { get; set; }
    }
    public class RespuestaRetiroNomina
    {
        public bool retiroNomina { get; set; }
    }

}
