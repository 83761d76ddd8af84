using EvbeLio.PP.Modelo;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Groups the current pension, person, link and detail for one settlement. Vinculacion is fully
    /// qualified because it is the PE type, not the PP type of the same name. The flags are
    /// independent, and nothing here keeps them mutually exclusive.
    /// </summary>
    public class PensionLiquidacion_M
    {
        /// <summary>
        /// Pensión actual.
        /// </summary>
        public Pension_MPP Pension { get; set; }

        /// <summary>
        /// Pensionado actual.
        /// </summary>
        public Pensionado_MPP Pensionado { get; set; }

        /// <summary>
        /// Empleado actual.
        /// </summary>
        public Empleado_MPP Empleado { get; set; }

        /// <summary>
        /// Vinculación actual.
        /// </summary>
        public FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP Vinculacion { get; set; }

        /// <summary>
        /// Vinculación Det actual.
        /// </summary>
        public VinculacionDet_MPP VinculacionDet { get; set; }

        /// <summary>
        /// Points to another instance of this type. Nothing stops a chain or cycle, so walking it
        /// needs a stop condition.
        /// </summary>
        public PensionLiquidacion_M EnlacePrincipal { get; set; }

        /// <summary>
        /// Indica que la mesada de pensión tiene atrasos.
        /// </summary>
        public bool MesadaAtrasada { get; set; }

        /// <summary>
        /// Indica que la mesada de pensión está suspendida.
        /// </summary>
        public bool MesadaSuspendida { get; set; }

        /// <summary>
        /// Indica que la mesada de pensión tiene atrasos por retiro de escolaridad.
        /// </summary>
        public bool MesadaAtrasadaPorEscolaridad { get; set; }

        /// <summary>
        /// Indica que la mesada de pensión está suspendida por ausencia de escolaridad.
        /// </summary>
        public bool MesadaSuspendidaPorEscolaridad { get; set; }

        /// <summary>
        /// Indica que la mesada de pensión debe recuperar mesada por suspensión por escolaridad.
        /// </summary>
        public bool MesadaRecuperarXSuspension { get; set; }
    }
}
