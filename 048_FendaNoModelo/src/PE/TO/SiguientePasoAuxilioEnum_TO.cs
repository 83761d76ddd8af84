/*
 * Encodes the aid request's workflow as a fixed transition table: each row pairs a current process
 * step, request state and step state with the process step and request state to move to, plus a
 * Reparto flag ("S" or "N") and an assignment id. Filtro with three codes finds the single row for
 * the current situation and turns any miss into an ApplicationException naming the step;
 * FiltroLista does the same search but returns every match, empty when none. Filtro with two codes
 * searches the other way, by target, among "S" rows only. All codes are ids of other enumerator
 * classes cast to decimal.
 */
using FendaNo.Comun.Enums;
using System.Collections.Generic;
using System.Linq;
using System;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Each instance is one row; the three current codes form the key matched by Filtro and
    /// FiltroLista, and the two Nuevo codes are the result.
    /// </summary>
    public class SiguientePasoAuxilioEnum_TO : Enumerador
    {
        /// <summary>
        /// Process step the request is in now, as a ProcesoPasoAuxilioEnum_TO id; first part of the
        /// lookup key.
        /// </summary>
        public decimal CodProcesoPaso { get; private set; } 

        /// <summary>
        /// Request state now, as an EstadoPrestacionAuxilioEnum_TO id; second part of the key.
        /// </summary>
        public decimal CodEstadoPrestacion { get; private set; }

        /// <summary>
        /// Outcome of the current step, an EstadoPasoAuxilioEnum_TO id such as Resuelto or
        /// Devuelto; third part of the key.
        /// </summary>
        public decimal CodEstadoPaso { get; private set; }

        /// <summary>
        /// Process step to move to; the two-code Filtro matches on this.
        /// </summary>
        public decimal CodProcesoPasoNuevo { get; private set; }

        /// <summary>
        /// Request state to set after the move; also matched by the two-code Filtro.
        /// </summary>
        public decimal CodEstadoPrestacionNuevo { get; private set; }

        /// <summary>
        /// "S" or "N" in every row; only "S" rows set CodAuxilioAsignacion to an
        /// AuxilioAsignacionEnum_TO id.
        /// </summary>
        public string Reparto { get; private set; }

        /// <summary>
        /// An AuxilioAsignacionEnum_TO id on "S" rows and zero on every "N" row.
        /// </summary>
        public decimal CodAuxilioAsignacion { get; private set; }

        /// <summary>
        /// Stores the seven values unchanged; the setters are private, so a row can't be altered
        /// after construction.
        /// </summary>
        public SiguientePasoAuxilioEnum_TO(int id, string nombre,
            decimal codProcesoPaso,
            decimal codEstadoPrestacion,
            decimal codEstadoPaso,
            decimal codProcesoPasoNuevo,
            decimal codEstadoPrestacionNuevo,
            string reparto,
            decimal codAuxilioAsignacion) : base(id, nombre)
        {
            this.CodProcesoPaso = codProcesoPaso;
            this.CodEstadoPrestacion = codEstadoPrestacion;
            this.CodEstadoPaso = codEstadoPaso;
            this.CodProcesoPasoNuevo = codProcesoPasoNuevo;
            this.CodEstadoPrestacionNuevo = codEstadoPrestacionNuevo;
            this.Reparto = reparto;
            this.CodAuxilioAsignacion = codAuxilioAsignacion;
        }
        /// <summary>
        /// A request in Solicitud and Iniciada whose step is still EnProceso maps to the same step
        /// and state, so this row moves nothing and assigns nothing.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Paso0 = new SiguientePasoAuxilioEnum_TO(0, "Paso0", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Iniciada.Id,(decimal)EstadoPasoAuxilioEnum_TO.EnProceso.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Iniciada.Id,"N",0); 
        /// <summary>
        /// Trace: Filtro(Solicitud, Iniciada, Resuelto) lands here, moving the request to
        /// ValidacionDocumentos in both step and state and, with "S", assigning
        /// ValidacionDocumentos.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Paso1 = new SiguientePasoAuxilioEnum_TO(1, "Paso1", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Iniciada.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.ValidacionDocumentos.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionDocumentos.Id,"S",(decimal)AuxilioAsignacionEnum_TO.ValidacionDocumentos.Id);
        /// <summary>
        /// Rows 2 to 5 handle a request sent back to Solicitud: Resuelto returns it to the phase
        /// that sent it back (2, 3) with no assignment, while ResueltoVencimientoTerminos (4, 5)
        /// sends it to Sustanciacion as FinalizadaVencimientoTerminos with an assignment.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Paso2 = new SiguientePasoAuxilioEnum_TO(2, "Paso2", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaValidacionDocumentos.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.ValidacionDocumentos.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionDocumentos.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso3 = new SiguientePasoAuxilioEnum_TO(3, "Paso3", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaSustanciacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Sustanciacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso4 = new SiguientePasoAuxilioEnum_TO(4, "Paso4", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaValidacionDocumentos.Id,(decimal)EstadoPasoAuxilioEnum_TO.ResueltoVencimientoTerminos.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.FinalizadaVencimientoTerminos.Id,"S",(decimal)AuxilioAsignacionEnum_TO.Sustanciacion.Id);
        public static SiguientePasoAuxilioEnum_TO Paso5 = new SiguientePasoAuxilioEnum_TO(5, "Paso5", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaSustanciacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.ResueltoVencimientoTerminos.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.FinalizadaVencimientoTerminos.Id,"S",(decimal)AuxilioAsignacionEnum_TO.Sustanciacion.Id);
        /// <summary>
        /// Rows 6 to 12 move forward on Resuelto and back on Devuelto: ValidacionDocumentos to
        /// Sustanciacion or back to Solicitud, Sustanciacion to Liquidacion or back, Liquidacion to
        /// ValidacionLiquidacion, and ValidacionLiquidacion to ActoAdministrativo or back to
        /// Sustanciacion as DevueltaValidacionLiquidacion.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Paso6 = new SiguientePasoAuxilioEnum_TO(6, "Paso6", (decimal)ProcesoPasoAuxilioEnum_TO.ValidacionDocumentos.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionDocumentos.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Sustanciacion.Id,"S",(decimal)AuxilioAsignacionEnum_TO.Sustanciacion.Id);
        public static SiguientePasoAuxilioEnum_TO Paso7 = new SiguientePasoAuxilioEnum_TO(7, "Paso7", (decimal)ProcesoPasoAuxilioEnum_TO.ValidacionDocumentos.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionDocumentos.Id,(decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaValidacionDocumentos.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso8 = new SiguientePasoAuxilioEnum_TO(8, "Paso8", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Liquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Liquidacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso9 = new SiguientePasoAuxilioEnum_TO(9, "Paso9", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaSustanciacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso10 = new SiguientePasoAuxilioEnum_TO(10, "Paso10", (decimal)ProcesoPasoAuxilioEnum_TO.Liquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Liquidacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.ValidacionLiquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionLiquidacion.Id,"S",(decimal)AuxilioAsignacionEnum_TO.ValidacionLiquidacion.Id);
        public static SiguientePasoAuxilioEnum_TO Paso11 = new SiguientePasoAuxilioEnum_TO(11, "Paso11", (decimal)ProcesoPasoAuxilioEnum_TO.ValidacionLiquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionLiquidacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.ActoAdministrativo.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ActoAdministrativo.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso12 = new SiguientePasoAuxilioEnum_TO(12, "Paso12", (decimal)ProcesoPasoAuxilioEnum_TO.ValidacionLiquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionLiquidacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaValidacionLiquidacion.Id,"N",decimal.Zero);
        /// <summary>
        /// Rows 13 to 18 cover Sustanciacion after a return from a later stage
        /// (DevueltaValidacionLiquidacion, DevolucionActoAdministrativo,
        /// DevolucionActoAdministrativoGALBEDEX): Resuelto goes on to Liquidacion and Devuelto
        /// sends the request to Solicitud as DevueltaSustanciacion.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Paso13 = new SiguientePasoAuxilioEnum_TO(13, "Paso13", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaValidacionLiquidacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Liquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Liquidacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso14 = new SiguientePasoAuxilioEnum_TO(14, "Paso14", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.DevolucionActoAdministrativo.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Liquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Liquidacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso15 = new SiguientePasoAuxilioEnum_TO(15, "Paso15", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.DevolucionActoAdministrativo.Id,(decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaSustanciacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso16 = new SiguientePasoAuxilioEnum_TO(16, "Paso16", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.DevolucionActoAdministrativoGALBEDEX.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Liquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Liquidacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso17 = new SiguientePasoAuxilioEnum_TO(17, "Paso17", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.DevolucionActoAdministrativoGALBEDEX.Id,(decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaSustanciacion.Id,"N",decimal.Zero);
        public static SiguientePasoAuxilioEnum_TO Paso18 = new SiguientePasoAuxilioEnum_TO(18, "Paso18", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaValidacionLiquidacion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaSustanciacion.Id,"N",decimal.Zero);
        /// <summary>
        /// Rows 19 and 20 give the other outcomes of a new request: Rechazado goes to Sustanciacion
        /// with an assignment, and ResueltoVencimientoTerminos ends it in Finalizado.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Paso19 = new SiguientePasoAuxilioEnum_TO(19, "Paso19", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Iniciada.Id,(decimal)EstadoPasoAuxilioEnum_TO.Rechazado.Id,(decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Sustanciacion.Id,"S",(decimal)AuxilioAsignacionEnum_TO.Sustanciacion.Id);
        public static SiguientePasoAuxilioEnum_TO Paso20 = new SiguientePasoAuxilioEnum_TO(20, "Paso20", (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Iniciada.Id,(decimal)EstadoPasoAuxilioEnum_TO.ResueltoVencimientoTerminos.Id, (decimal)ProcesoPasoAuxilioEnum_TO.Finalizado.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.FinalizadaVencimientoTerminos.Id,"N",decimal.Zero);
        /// <summary>
        /// A Sustanciacion step under RecursoReposicion that is Resuelto moves to Liquidacion.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Paso21 = new SiguientePasoAuxilioEnum_TO(21, "Paso21", (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.RecursoReposicion.Id,(decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum_TO.Liquidacion.Id,(decimal)EstadoPrestacionAuxilioEnum_TO.Liquidacion.Id,"N",decimal.Zero);
        
        /// <summary>
        /// Holds all 22 rows in id order, built anew per call; a row declared as a field but left
        /// out here is invisible to every lookup, and this order decides which row the two-code
        /// Filtro's First returns.
        /// </summary>
        public static IList<SiguientePasoAuxilioEnum_TO> List()
        {
            return new SiguientePasoAuxilioEnum_TO[] {
                Paso0,
                Paso1,
                Paso2,
                Paso3,
                Paso4,
                Paso5,
                Paso6,
                Paso7,
                Paso8,
                Paso9,
                Paso10,
                Paso11,
                Paso12,
                Paso13,
                Paso14,
                Paso15,
                Paso16,
                Paso17,
                Paso18,
                Paso19,
                Paso20,
                Paso21,
            
            };
        }

        /// <summary>
        /// Matches all three key fields, so each trio may appear in at most one row; a second row
        /// with the same key would turn every lookup of it into the exception below.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Filtro(decimal codProcesoPaso, decimal codEstadoPrestacion, decimal codEstadoPaso)
        {
            SiguientePasoAuxilioEnum_TO retorno;
            try {
                retorno = List().Single(x => x.CodProcesoPaso == codProcesoPaso && x.CodEstadoPrestacion == codEstadoPrestacion && x.CodEstadoPaso == codEstadoPaso);
                return retorno;
            } catch (Exception)
            {
                // Both no match and more than one match end here; the message gets the step and
                // step-state names by casting the decimal codes to int and looking them up, and
                // the caught exception is not attached.
                throw new ApplicationException($"El escenario de la prestación, para el paso {ProcesoPasoAuxilioEnum_TO.FilterById((int)codProcesoPaso).Nombre} ({codProcesoPaso}) y el estado de paso {EstadoPasoAuxilioEnum_TO.FilterById((int)codEstadoPaso).Nombre} ({codEstadoPaso}) no esta contemplado en el flujo de la prestación");
            }
        }
        /// <summary>
        /// Reverse lookup: finds the reviewer-assigning row that leads into the given step and
        /// request state. Rows with the same target carry the same assignment, so the first "S"
        /// row is returned; when none matches, the InvalidOperationException from First
        /// propagates unwrapped.
        /// </summary>
        public static SiguientePasoAuxilioEnum_TO Filtro(decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Example: for target (ValidacionDocumentos, ValidacionDocumentos), Paso1 and Paso2
            // both lead there but only Paso1 is "S", so Paso1 is returned; for (Sustanciacion,
            // Sustanciacion), Paso6 and Paso19 are "S" and Paso6 wins by coming first in List.
            SiguientePasoAuxilioEnum_TO siguientePasoAuxilio = List().First(
                    x => x.CodProcesoPasoNuevo == codProcesoPaso
                    && x.CodEstadoPrestacionNuevo == codEstadoPrestacion
                    && x.Reparto == "S");
            return siguientePasoAuxilio;
        }
        public static List<SiguientePasoAuxilioEnum_TO> FiltroLista(decimal codProcesoPaso, decimal codEstadoPrestacion, decimal codEstadoPaso)
        {
            // Same key as the three-code Filtro, but returns a new list, empty when the situation
            // is not in the table, instead of throwing.
            List<SiguientePasoAuxilioEnum_TO> siguientePasoAuxilio = List().Where(
                    x => x.CodProcesoPaso == codProcesoPaso
                    && x.CodEstadoPrestacion == codEstadoPrestacion
                    && x.CodEstadoPaso == codEstadoPaso).ToList();
            return siguientePasoAuxilio;
        }

    }

}
