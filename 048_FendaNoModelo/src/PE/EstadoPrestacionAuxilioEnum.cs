/*
 * Lists every state a claim can take as a static Enumerador instance with an Id and a Nombre. It
 * then groups state Ids into named decimal lists that other code checks a claim's state against.
 * The decimal type matches the CodEstadoPrestacion fields in the view models of this namespace.
 * List() and the lookups work as in the other enumerations here. Each Lista method builds a new
 * array on every call, so callers never share one copy they could change.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacionAuxilioEnum : Enumerador
    {
        /// <summary>
        /// Ids don't follow declaration order: the returned states use 13 to 15, the later steps
        /// use 22 to 44, and 7 to 12 and 16 to 21 are not used.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum Iniciada = new(1, "Iniciada");
        public static EstadoPrestacionAuxilioEnum ValidacionDocumentos = new(2, "ValidacionDocumentos");
        public static EstadoPrestacionAuxilioEnum DevueltaValidacionDocumentos = new(13, "DevueltaValidacionDocumentos");
        public static EstadoPrestacionAuxilioEnum Sustanciacion = new(3, "Sustanciacion");
        public static EstadoPrestacionAuxilioEnum DevueltaSustanciacion = new(14, "DevueltaSustanciacion");
        public static EstadoPrestacionAuxilioEnum Liquidacion = new(4, "Liquidacion");
        public static EstadoPrestacionAuxilioEnum ValidacionLiquidacion = new(5, "ValidacionLiquidacion");
        public static EstadoPrestacionAuxilioEnum DevueltaValidacionLiquidacion = new(15, "DevueltaValidacionLiquidacion");
        public static EstadoPrestacionAuxilioEnum LiquidacionAprobada = new(25, "LiquidacionAprobada");
        public static EstadoPrestacionAuxilioEnum RespuestaAuxilio = new(26, "RespuestaAuxilio");
        public static EstadoPrestacionAuxilioEnum ActoAdministrativo = new(6, "ActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum ValidacionActoAdministrativo = new(27, "ValidacionActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum ActoAdministrativoAprobado = new(28, "ActoAdministrativoAprobado");
        public static EstadoPrestacionAuxilioEnum DevolucionActoAdministrativo = new(29, "DevolucionActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum DevolucionActoAdministrativoGALBEDEX = new(30, "DevolucionActoAdministrativoGALBEDEX");
        public static EstadoPrestacionAuxilioEnum AprobacionDocente = new(31, "AprobacionDocente");
        public static EstadoPrestacionAuxilioEnum RecursoReposicion = new(32, "RecursoReposicion");
        public static EstadoPrestacionAuxilioEnum SolicitudRechazada = new(33, "SolicitudRechazada");
        public static EstadoPrestacionAuxilioEnum Desistida = new(22, "Desistida");
        public static EstadoPrestacionAuxilioEnum Finalizada = new(23, "Finalizada");
        public static EstadoPrestacionAuxilioEnum FinalizadaVencimientoTerminos = new(24, "FinalizadaVencimientoTerminos");
        public static EstadoPrestacionAuxilioEnum PasoAPensionados = new(34, "PasoAPensionados");
        public static EstadoPrestacionAuxilioEnum AprobadaParaPago = new(35, "AprobadaParaPago");
        public static EstadoPrestacionAuxilioEnum AsignadaACronograma = new(36, "AsignadaACronograma");
        public static EstadoPrestacionAuxilioEnum ReportadaAPagador = new(37, "ReportadaAPagador");
        public static EstadoPrestacionAuxilioEnum Pagada = new(38, "Pagada");
        public static EstadoPrestacionAuxilioEnum PagoRechazado = new(39, "PagoRechazado");
        public static EstadoPrestacionAuxilioEnum AprobacionPagoGalbedex = new(40, "AprobacionPagoGalbedex");
        public static EstadoPrestacionAuxilioEnum PagadaConRechazo = new(41, "PagadaConRechazo");
        public static EstadoPrestacionAuxilioEnum SustanciacionRechazoPago = new(42, "SustanciacionRechazoPago");
        public static EstadoPrestacionAuxilioEnum SustanciacionRechazoPagoActo = new(43, "SustanciacionRechazoPagoActo");
        public static EstadoPrestacionAuxilioEnum SustanciacionRechazoPagoSolicitante = new(44, "SustanciacionRechazoPagoSolicitante");

        /// <summary>
        /// The constructor is public, so other code can build more instances, but FilterById and
        /// FilterByName find only the fields listed in List().
        /// </summary>
        public EstadoPrestacionAuxilioEnum(int id, string nombre) : base(id, nombre)
        {

        }

        public static IList<EstadoPrestacionAuxilioEnum> List()
        {
            // Returns all 32 declared states in declaration order, not Id order, so the third
            // element is DevueltaValidacionDocumentos (13) rather than Sustanciacion (3). A state
            // left out of this array would not be found by either lookup.
            return new[] { 
                Iniciada,
                ValidacionDocumentos,
                DevueltaValidacionDocumentos,
                Sustanciacion,
                DevueltaSustanciacion,
                Liquidacion,
                ValidacionLiquidacion,
                DevueltaValidacionLiquidacion,
                LiquidacionAprobada,
                RespuestaAuxilio,
                ActoAdministrativo,
                ValidacionActoAdministrativo,
                ActoAdministrativoAprobado,
                DevolucionActoAdministrativo,
                DevolucionActoAdministrativoGALBEDEX,
                AprobacionDocente,
                RecursoReposicion,
                SolicitudRechazada,
                Desistida,
                Finalizada,
                FinalizadaVencimientoTerminos,
                PasoAPensionados,
                AprobadaParaPago,
                AsignadaACronograma,
                ReportadaAPagador,
                Pagada,
                PagoRechazado,
                AprobacionPagoGalbedex,
                PagadaConRechazo,
                SustanciacionRechazoPago,
                SustanciacionRechazoPagoActo,
                SustanciacionRechazoPagoSolicitante };
        }

        public static EstadoPrestacionAuxilioEnum FilterByName(string value)
        {
            // Compares with OrdinalIgnoreCase, so "iniciada" returns Iniciada, but a name that
            // differs by more than letter case throws from Single.
            var found = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return found;
        }
        public static EstadoPrestacionAuxilioEnum FilterById(int value)
        {
            // Single throws for an Id with no state, such as 7 or 0; every Id here is distinct, so
            // a match is never ambiguous.
            var found = List().Single(x => x.Id == value);
            return found;
        }

        /// <summary>
        /// Only Iniciada (1); ListaPuedeEditar returns the same single Id.
        /// </summary>
        public static IList<decimal> ListaProcesarIniciada()
        {
            return new[] { (decimal)Iniciada.Id };
        }

        /// <summary>
        /// Holds DevueltaValidacionDocumentos (13) and DevueltaSustanciacion (14).
        /// ListaEnvioCorreoDevuelta and ListaLimpiarCriterios return the same two Ids, each from
        /// its own array, so changing one list leaves the others as they are.
        /// </summary>
        public static IList<decimal> ListaProcesarDevuelta()
        {
            return new[] { (decimal)DevueltaValidacionDocumentos.Id, (decimal)DevueltaSustanciacion.Id };
        }

        public static IList<decimal> ListaEnvioCorreoDevuelta()
        {
            return new[] { (decimal)DevueltaValidacionDocumentos.Id, (decimal)DevueltaSustanciacion.Id };
        }

        public static IList<decimal> ListaLimpiarCriterios()
        {
            // The returned states: the claim is filed again and its documents are checked anew.
            return new[] { (decimal)DevueltaValidacionDocumentos.Id, (decimal)DevueltaSustanciacion.Id };
        }

        /// <summary>
        /// Only SolicitudRechazada (33), which ListaOmitirExisteEstado also holds.
        /// </summary>
        public static IList<decimal> ListaEnvioCorreoRechazada()
        {
            return new[] { (decimal)SolicitudRechazada.Id };
        }

        /// <summary>
        /// Only FinalizadaVencimientoTerminos (24), not Finalizada (23).
        /// </summary>
        public static IList<decimal> ListaEnvioCorreoFinalizadaVencimiento()
        {
            return new[] { (decimal)FinalizadaVencimientoTerminos.Id };
        }

        /// <summary>
        /// Holds Desistida (22) and SolicitudRechazada (33); both Ids are also in
        /// ListaPuedeGestionar.
        /// </summary>
        public static IList<decimal> ListaOmitirExisteEstado()
        {
            return new[] { (decimal)Desistida.Id, (decimal)SolicitudRechazada.Id };
        }

        public static IList<decimal> ListaPuedeEditar()
        {
            return new[] { (decimal)Iniciada.Id };
        }

        /// <summary>
        /// Holds the Ids of ListaProcesarIniciada and ListaProcesarDevuelta together (1, 13, 14);
        /// of these, only Iniciada is also in ListaPuedeEditar.
        /// </summary>
        public static IList<decimal> ListaPuedeAdjuntar()
        {
            return new[] { (decimal)Iniciada.Id, (decimal)DevueltaValidacionDocumentos.Id, (decimal)DevueltaSustanciacion.Id };
        }

        public static IList<decimal> ListaPuedeGestionar()
        {
            // Twenty Ids: every state from ValidacionDocumentos to FinalizadaVencimientoTerminos,
            // in declaration order. Iniciada (1), PasoAPensionados (34) and all payment states 35
            // to 44 are left out, so Iniciada is in ListaPuedeEditar but not here.
            return new[] {
                (decimal)ValidacionDocumentos.Id,
                (decimal)DevueltaValidacionDocumentos.Id,
                (decimal)Sustanciacion.Id,
                (decimal)DevueltaSustanciacion.Id,
                (decimal)Liquidacion.Id,
                (decimal)ValidacionLiquidacion.Id,
                (decimal)DevueltaValidacionLiquidacion.Id,
                (decimal)LiquidacionAprobada.Id,
                (decimal)RespuestaAuxilio.Id,
                (decimal)ActoAdministrativo.Id,
                (decimal)ValidacionActoAdministrativo.Id,
                (decimal)ActoAdministrativoAprobado.Id,
                (decimal)DevolucionActoAdministrativo.Id,
                (decimal)DevolucionActoAdministrativoGALBEDEX.Id,
                (decimal)AprobacionDocente.Id,
                (decimal)RecursoReposicion.Id,
                (decimal)SolicitudRechazada.Id,
                (decimal)Desistida.Id,
                (decimal)Finalizada.Id,
                (decimal)FinalizadaVencimientoTerminos.Id
            };
        }

        public static IList<decimal> ListaFiltroEstados()
        {
            // Seven Ids: 2, 3, 4, 6, 15, 29 and 30, not in declaration order.
            // ValidacionLiquidacion (5) and the returned states 13 and 14 are left out, though
            // DevueltaValidacionLiquidacion (15) is in.
            return new[] {
                (decimal)ValidacionDocumentos.Id,
                (decimal)Sustanciacion.Id,
                (decimal)Liquidacion.Id,
                (decimal)ActoAdministrativo.Id,
                (decimal)DevueltaValidacionLiquidacion.Id,
                (decimal)DevolucionActoAdministrativo.Id,
                (decimal)DevolucionActoAdministrativoGALBEDEX.Id
            };
        }

        /// <summary>
        /// None of these five Ids is in ListaPuedeGestionar, so no state is accepted by both lists.
        /// </summary>
        public static IList<decimal> ListaPuedeAsignarPago()
        {
            // The payment states 35 to 39. AprobacionPagoGalbedex (40) and the later rejection
            // states are not included.
            return new[] {
                (decimal)AprobadaParaPago.Id,
                (decimal)AsignadaACronograma.Id,
                (decimal)ReportadaAPagador.Id,
                (decimal)Pagada.Id,
                (decimal)PagoRechazado.Id
            };
        }
    }
}
