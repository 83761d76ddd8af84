/*
 * Groups four enums nested inside PensionEnum_M, so each is written as PensionEnum_M.EnumName, as
 * SolicitudPrestacionPensionViewModel does for CategoriaPension. Every member has an explicit
 * value, and several sequences skip numbers, so stored codes map by value and not by position.
 */
namespace FendaNo.Modelo.PE
{
    public class PensionEnum_M
    {
        public enum EnumCategoriaPension
        {
            Comun = 1,
            Invalidez = 2,
            Fallecido = 3,
            Ajuste = 4,
        }

        /// <summary>
        /// Reversado is 0, so a field of this type that is never set reads as Reversado. Finalizada
        /// jumps to 99 after 9.
        /// </summary>
        public enum EnumProcesoPasoPension
        {
            Reversado = 0,
            InicioSolicitud = 1,
            ValidacionDocumentos = 2,
            PrestacionEnEstudio = 3,
            PrestacionEnLiquidacion = 4,
            RespuestaPrestacion = 5,
            GenerandoActoAdministrativo = 6,
            ValidandoActoAdministrativo = 7,
            LiquidacionCuotasPartes = 8,
            ValidacionGALBEDEX = 9,
            Finalizada = 99
        }

        /// <summary>
        /// Value 10 is not defined, so casting a stored 10 gives an unnamed value that
        /// Enum.IsDefined rejects. Values 97 to 99 sit apart from the run 1 to 22. Reversado is
        /// again 0 and is the default.
        /// </summary>
        public enum EnumEstadoPrestacionPension
        {
            Reversado = 0,
            SolicitudPensionIniciada = 1,
            EnValidaciónDocumental = 2,
            EnSustanciacion = 3,
            ValidaciónDocumentosDevuelta = 4,
            SolicitudSustanciacionDevuelta = 5,
            SolicitudSustanciacionRechazada = 6,
            EnLiquidacion = 7,
            EnValidaciónCuotasParte = 8,
            EnValidaciónLiquidacion = 9,
            LiquidacionAprobadaGALBEDEX = 11,
            LiquidacionDevueltaGALBEDEX = 12,
            EnRespuestaPrestacion = 13,
            LiquidacionDevueltaCuotasPartes = 14,
            ProcesoActoAdministrativo = 15,
            ValidandoActoAdministrativo = 16,
            ProcesoActoDevuelto = 17,
            ActoAdministrativoAprobado = 18,
            RecursoInterpuesto = 19,
            PasoAPensionados = 20,
            Finalizada = 21,
            ProcesoActoDevueltoGALBEDEX = 22,
            FinalizadaVencimientoTerminos = 97,
            SolicitudRechazada = 98,
            SolicitudDesistida = 99
        }

        /// <summary>
        /// Codes 1 to 17 are followed by a jump to 91, 92 and 93. Some member names contain
        /// accented letters, which C# identifiers allow.
        /// </summary>
        public enum EnumTipoPension
        {
            PensionJubilacion = 1,
            PensionPorAportes = 2,
            PensionInvalidez = 3,
            PensionSobrevivientes = 4,
            PensionPosMorten20A = 5,
            PensionPosMorten18A = 6,
            SustitucionPensional = 7,
            PensionAnticipadaDeVejezXInvalidez = 8,
            PensionRetiroXVejez = 9,
            PensionDeVejez = 10,
            PensionEspecialDeVejez = 11,
            IndemnizacionSustitutivaSobrevivientes = 12,
            IndemnizacionSustitutivaVejez = 13,
            IndemnizacionSustitutivaInvalidez = 14,
            PensionRetiroPorVejez70AñosLey91 = 15,
            PensionEspecialDeVejezLey797Del2013 = 16,
            MesadaHerederos = 17,
            GenericaDocenteActivo = 91,
            GenericaInvalidez = 92,
            GenericaFallecido = 93
        }
    }
}
