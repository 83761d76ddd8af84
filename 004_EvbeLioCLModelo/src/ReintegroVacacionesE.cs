/*
 * Groups records into three wrapper shapes, each pairing one record with Empleado_MPP,
 * Concepto_MCL and Vinculacion_MPP objects. A container holds a list of each shape plus
 * OrigenNovedad. Every constructor creates all of its member objects or lists, so a new instance
 * can be filled field by field without null checks. ReintegroVacacionesE itself holds nothing.
 */
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    public class ReintegroVacacionesE
    {
        public ReintegroVacacionesE()
        {

        }


    }

    public class ReintegroVacacionesNovPeriodica_MCLE
    {
        public ReintegroVacacionesNovPeriodica_MCLE()
        {
            NovPeriodica = new NovPeriodica_MCL();
            // Vinculacion_MPP exists under both EvbeLio.PP.Modelo and
            // FendaNo.Modelo.PE.PEParticular, so the full name fixes which one this wrapper holds.
            Vinculacion = new EvbeLio.PP.Modelo.Vinculacion_MPP();
            Empleado = new FendaNo.Modelo.Particular.FM.Empleado_MPP();
            Concepto = new Concepto_MCL();

        }
        /// <summary>
        /// Setters are public, so a caller can replace the constructed objects, including with
        /// null.
        /// </summary>
        public NovPeriodica_MCL NovPeriodica { get; set; }

        public FendaNo.Modelo.Particular.FM.Empleado_MPP Empleado { get; set; }
        
        public Concepto_MCL Concepto { get; set; }

        public EvbeLio.PP.Modelo.Vinculacion_MPP Vinculacion { get; set; }
    }

    public class ReintegroVacacionesNovOcasional_MCLE
    {
        public ReintegroVacacionesNovOcasional_MCLE()
        {
            NovOcasional = new NovOcasional_MCL();
            Vinculacion = new EvbeLio.PP.Modelo.Vinculacion_MPP();
            Empleado = new FendaNo.Modelo.Particular.FM.Empleado_MPP();
            Concepto = new Concepto_MCL();

        }
        public NovOcasional_MCL NovOcasional { get; set; }
        
        public FendaNo.Modelo.Particular.FM.Empleado_MPP Empleado { get; set; }

        public Concepto_MCL Concepto { get; set; }

        public EvbeLio.PP.Modelo.Vinculacion_MPP Vinculacion { get; set; }
    }

    public class ReintegroVacacionesHistoricoLiquidacion_MCLE
    {
        public ReintegroVacacionesHistoricoLiquidacion_MCLE()
        {
            HistoricoLiquidacion = new Liquidacion_MCL();
            Vinculacion = new EvbeLio.PP.Modelo.Vinculacion_MPP();
            Empleado = new FendaNo.Modelo.Particular.FM.Empleado_MPP();
            Concepto = new Concepto_MCL();
            // Only this wrapper also creates the three process objects, so it alone carries
            // process data alongside its record.
            Proceso = new Proceso_MCL();
            ProcesoLiquidacion_MCL = new ProcesoLiquidacion_MCL();
            // The property named ProcesoLiquidacionDet_MCL holds a ProcesoLiquidacionDet_MVCL
            // instance.
            ProcesoLiquidacionDet_MCL = new ProcesoLiquidacionDet_MVCL();


        }
        public Liquidacion_MCL HistoricoLiquidacion { get; set; }

        public FendaNo.Modelo.Particular.FM.Empleado_MPP Empleado { get; set; }

        public Concepto_MCL Concepto { get; set; }

        public EvbeLio.PP.Modelo.Vinculacion_MPP Vinculacion { get; set; }

        public Proceso_MCL Proceso{ get; set; }

        public ProcesoLiquidacion_MCL ProcesoLiquidacion_MCL { get; set; }

        public ProcesoLiquidacionDet_MVCL ProcesoLiquidacionDet_MCL { get; set; }
    }

    public class ReintegroVacacionesEGeneral
    {
        public ReintegroVacacionesEGeneral ()
        {
            // The lists start empty rather than null, so callers can add to them or enumerate them
            // at once.
            ListaNovPeriodica = new List<ReintegroVacacionesNovPeriodica_MCLE>();
            LIstaNovOcasional = new List<ReintegroVacacionesNovOcasional_MCLE>();
            ListaHistoricoLiquidacion = new List<ReintegroVacacionesHistoricoLiquidacion_MCLE>();
        }

        public List<ReintegroVacacionesNovPeriodica_MCLE> ListaNovPeriodica { get; set; }

        public List<ReintegroVacacionesNovOcasional_MCLE> LIstaNovOcasional { get; set; }

        public List<ReintegroVacacionesHistoricoLiquidacion_MCLE> ListaHistoricoLiquidacion { get; set; }

        /// <summary>
        /// OrigenNovedad is a plain decimal and is zero until set.
        /// </summary>
        public decimal OrigenNovedad { get; set; }
    }
}
