/*
 * Encodes the prestación workflow as a fixed transition table. Each static entry pairs a current
 * position, made of a process step, a prestación state and a step state, with the step and
 * prestación state that follow, plus a Reparto flag and an assignment code. All codes are Ids from
 * other helper enums cast to decimal, so callers compare them with decimal values. The
 * three-argument Filtro finds the single entry for a current position and turns any failure into
 * ApplicationException, the two-argument Filtro looks backwards from a target to its "S" entry,
 * and FiltroLista returns every match without throwing. List builds a new array of all twenty-two
 * entries on each call, in Paso0 to Paso21 order, and that order decides which entry First
 * returns.
 */
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// ENUM para retornar el paso siguiente del proceso
    /// </summary>
    public class SiguientePasoAuxilioEnum : EnumHelper
    {
        /// <summary>
        /// CodProcesoPaso, CodEstadoPrestacion and CodEstadoPaso form the lookup key of an entry;
        /// all setters are private, so entries keep the values given to the constructor.
        /// </summary>
        public decimal CodProcesoPaso { get; private set; }
        public decimal CodEstadoPrestacion { get; private set; }
        public decimal CodEstadoPaso { get; private set; }
        /// <summary>
        /// CodProcesoPasoNuevo and CodEstadoPrestacionNuevo give where the prestación goes next;
        /// the step state is not part of the target.
        /// </summary>
        public decimal CodProcesoPasoNuevo { get; private set; }
        public decimal CodEstadoPrestacionNuevo { get; private set; }
        /// <summary>
        /// Reparto is "S" or "N" in every entry; each "S" entry carries an AuxilioAsignacionEnum Id
        /// in CodAuxilioAsignacion and each "N" entry carries 0. The two-argument Filtro only
        /// considers "S" entries.
        /// </summary>
        public string Reparto { get; private set; }
        public decimal CodAuxilioAsignacion { get; private set; }

        /// <summary>
        /// Copies the seven workflow values into the properties and passes id and nombre to the
        /// base; the entries pass nameof of their own field as nombre, so Nombre reads "Paso0",
        /// "Paso1" and so on.
        /// </summary>
        public SiguientePasoAuxilioEnum(int id, string nombre,
            decimal codProcesoPaso,
            decimal codEstadoPrestacion, decimal codEstadoPaso,
            decimal codProcesoPasoNuevo,
            decimal codEstadoPrestacionNuevo, string reparto,
            decimal codAuxilioAsignacion)
            : base(id, nombre)
        {
            CodProcesoPaso = codProcesoPaso;
            CodEstadoPrestacion = codEstadoPrestacion;
            CodEstadoPaso = codEstadoPaso;
            CodProcesoPasoNuevo = codProcesoPasoNuevo;
            CodEstadoPrestacionNuevo = codEstadoPrestacionNuevo;
            Reparto = reparto;
            CodAuxilioAsignacion = codAuxilioAsignacion;
        }

        /// <summary>
        /// Paso0 leads from Solicitud/Iniciada with the step still EnProceso back to the same step
        /// and state, so an unfinished request stays where it is.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso0 = new SiguientePasoAuxilioEnum(0, nameof(Paso0), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id,
            (decimal)EstadoPasoAuxilioEnum.EnProceso.Id,
            (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id, "N", 0);

        /// <summary>
        /// Paso1 is the normal start: a resolved Solicitud on an Iniciada prestación moves to
        /// ValidacionDocumentos and is flagged "S" with the ValidacionDocumentos assignment.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso1 = new SiguientePasoAuxilioEnum(1, nameof(Paso1), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id, "S",
            (decimal)AuxilioAsignacionEnum.ValidacionDocumentos.Id);

        /// <summary>
        /// Paso2 and Paso3 resubmit a returned request, and the returned state picks the
        /// destination: DevueltaValidacionDocumentos goes back to ValidacionDocumentos and
        /// DevueltaSustanciacion goes back to Sustanciacion.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso2 = new SiguientePasoAuxilioEnum(2, nameof(Paso2), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso3 = new SiguientePasoAuxilioEnum(3, nameof(Paso3), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id, "N", 0);

        /// <summary>
        /// Paso4 and Paso5 cover the same returned states when the step was resolved by expiry of
        /// terms; both go to Sustanciacion with FinalizadaVencimientoTerminos and an assignment.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso4 = new SiguientePasoAuxilioEnum(4, nameof(Paso4), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id,
            (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id,
            (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.FinalizadaVencimientoTerminos.Id, "S",
            (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);

        public static SiguientePasoAuxilioEnum Paso5 = new SiguientePasoAuxilioEnum(5, nameof(Paso5), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
            (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id,
            (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.FinalizadaVencimientoTerminos.Id, "S",
            (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);

        /// <summary>
        /// From ValidacionDocumentos, Resuelto moves on to Sustanciacion with an assignment.
        /// Devuelto (Paso7) sends the request back to Solicitud as DevueltaValidacionDocumentos,
        /// the state Paso2 later picks up.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso6 = new SiguientePasoAuxilioEnum(6, nameof(Paso6), (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id, "S",
            (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);

        public static SiguientePasoAuxilioEnum Paso7 = new SiguientePasoAuxilioEnum(7, nameof(Paso7), (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id,
            (decimal)EstadoPasoAuxilioEnum.Devuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id, "N", 0);

        /// <summary>
        /// Sustanciacion either advances to Liquidacion (Paso8) or, when Devuelto, returns to
        /// Solicitud as DevueltaSustanciacion (Paso9), which Paso3 then handles.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso8 = new SiguientePasoAuxilioEnum(8, nameof(Paso8), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso9 = new SiguientePasoAuxilioEnum(9, nameof(Paso9), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Devuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id, "N", 0);

        /// <summary>
        /// Paso10 to Paso12 continue the main line: Liquidacion goes to ValidacionLiquidacion with
        /// an assignment, then on to ActoAdministrativo, or back to Sustanciacion as
        /// DevueltaValidacionLiquidacion when validation returns it.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso10 = new SiguientePasoAuxilioEnum(10, nameof(Paso10), (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id, "S",
            (decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id);

        public static SiguientePasoAuxilioEnum Paso11 = new SiguientePasoAuxilioEnum(11, nameof(Paso11), (decimal)ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.ActoAdministrativo.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ActoAdministrativo.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso12 = new SiguientePasoAuxilioEnum(12, nameof(Paso12), (decimal)ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Devuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id, "N", 0);

        /// <summary>
        /// Paso13 to Paso18 handle Sustanciacion reached through a return, for the
        /// DevueltaValidacionLiquidacion, DevolucionActoAdministrativo and
        /// DevolucionActoAdministrativoGALBEDEX states. Resolving goes to Liquidacion, and
        /// returning again goes to Solicitud as DevueltaSustanciacion.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso13 = new SiguientePasoAuxilioEnum(13, nameof(Paso13), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso14 = new SiguientePasoAuxilioEnum(14, nameof(Paso14), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativo.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso15 = new SiguientePasoAuxilioEnum(15, nameof(Paso15), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativo.Id,
            (decimal)EstadoPasoAuxilioEnum.Devuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso16 = new SiguientePasoAuxilioEnum(16, nameof(Paso16), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativoGALBEDEX.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso17 = new SiguientePasoAuxilioEnum(17, nameof(Paso17), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativoGALBEDEX.Id,
            (decimal)EstadoPasoAuxilioEnum.Devuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id, "N", 0);

        public static SiguientePasoAuxilioEnum Paso18 = new SiguientePasoAuxilioEnum(18, nameof(Paso18), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id,
            (decimal)EstadoPasoAuxilioEnum.Devuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id, "N", 0);

        /// <summary>
        /// Paso19 and Paso20 are the other outcomes of an Iniciada Solicitud: Rechazado still moves
        /// to Sustanciacion with an assignment, and ResueltoVencimientoTerminos ends the flow at
        /// Finalizado.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso19 = new SiguientePasoAuxilioEnum(19, nameof(Paso19), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id,
            (decimal)EstadoPasoAuxilioEnum.Rechazado.Id, (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id, "S",
            (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);

        public static SiguientePasoAuxilioEnum Paso20 = new SiguientePasoAuxilioEnum(20, nameof(Paso20), (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id,
            (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id, (decimal)ProcesoPasoAuxilioEnum.Finalizado.Id,
            (decimal)EstadoPrestacionAuxilioEnum.FinalizadaVencimientoTerminos.Id, "N", 0);

        /// <summary>
        /// Paso21 sends a Sustanciacion step resolved under RecursoReposicion to Liquidacion.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso21 = new SiguientePasoAuxilioEnum(21, nameof(Paso21), (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.RecursoReposicion.Id,
            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
            (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id, "N", 0);

        /// <summary>
        /// Order matters only for the two-argument Filtro, which uses First; the other lookups
        /// either need a unique match or return all matches in this order.
        /// </summary>
        public static IList<SiguientePasoAuxilioEnum> List()
        {
            return new[]
            {
                Paso0,
                Paso1,
                Paso2, Paso3, Paso4, Paso5, Paso6, Paso7, Paso8, Paso9, Paso10, Paso11, Paso12, Paso13, Paso14, Paso15,
                Paso16, Paso17, Paso18, Paso19, Paso20, Paso21,
            };
        }


        /// <summary>
        /// Worked example: Filtro(Solicitud, Iniciada, Resuelto), with each code being the matching
        /// enum Id as decimal, returns Paso1, whose target is ValidacionDocumentos. Decimal codes
        /// are compared exactly, so a code with a fractional part matches no entry.
        /// </summary>
        public static SiguientePasoAuxilioEnum Filtro(decimal codProcesoPaso, decimal codEstadoPrestacion,
            decimal codEstadoPaso)
        {
            SiguientePasoAuxilioEnum salida;
            try
            {
                // Single throws both when no entry has this key and when several do; keys must
                // stay unique across the table for lookups to succeed.
                var s = List().Single(x => x.CodProcesoPaso == codProcesoPaso &&
                                           x.CodEstadoPrestacion == codEstadoPrestacion &&
                                           x.CodEstadoPaso == codEstadoPaso);
                salida = s;
            }
            catch (System.Exception)
            {
                // Any exception from the lookup becomes ApplicationException, whose message names
                // the step and step state through their FilterById after casting the decimal codes
                // to int. The prestación state is not named in the message, and the original
                // exception is not attached.
                throw new System.ApplicationException(
                    $"El escenario de la prestación, para el paso {ProcesoPasoAuxilioEnum.FilterById((int)codProcesoPaso).Nombre} ({codProcesoPaso}) y el estado de paso {EstadoPasoAuxilioEnum.FilterById((int)codEstadoPaso).Nombre} ({codEstadoPaso}) no esta contemplado en el flujo de la prestación");
            }

            return salida;
        }

        /// <summary>
        /// Finds the transition that leads into a given step and claim state, among "S" entries
        /// only. Entries with the same target carry the same assignment, so the first is returned.
        /// First throws InvalidOperationException when none matches, and here that exception is
        /// not wrapped.
        /// </summary>
        public static SiguientePasoAuxilioEnum Filtro(decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // By the names used, a target of Sustanciacion/Sustanciacion is reached by Paso6 and
            // Paso19, both "S" with the Sustanciacion assignment; First stops at Paso6 because it
            // comes earlier in List.
            var resultado = List().First(x => x.CodProcesoPasoNuevo == codProcesoPaso &&
                                               x.CodEstadoPrestacionNuevo == codEstadoPrestacion &&
                                               x.Reparto == "S");
            return resultado;
        }

        /// <summary>
        /// Uses the same key as the three-argument Filtro but with Where, so an unknown position
        /// gives an empty list and callers must check Count instead of catching an exception.
        /// </summary>
        public static List<SiguientePasoAuxilioEnum> FiltroLista(decimal codProcesoPaso, decimal codEstadoPrestacion,
            decimal codEstadoPaso)
        {
            var resultado = List().Where(x => x.CodProcesoPaso == codProcesoPaso &&
                                              x.CodEstadoPrestacion == codEstadoPrestacion &&
                                              x.CodEstadoPaso == codEstadoPaso).ToList();
            return resultado;
        }
    }
}
