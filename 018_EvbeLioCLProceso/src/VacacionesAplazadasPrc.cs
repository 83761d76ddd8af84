/*
 * Records deferrals of taken vacation periods. The caller first loads the grid table of the shared
 * VacacionesAplazadasBD through CargarDatosGrid. EjecutarInsercion then validates those rows and
 * computes each FechaFinDet, checks that the link is active and that the schedule allows it, and
 * writes one header plus one detail row per grid row under a new process number.
 * BorrarVacacionesAplazadas removes detail and then header, but refuses when a related enjoyment
 * is in progress. ValidarPeriodo answers whether a period can be used for a given process.
 */
using System;
using System.Data;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Proceso
{
    public class VacacionesAplazadasPrc:BasePrc
    {
        private VacacionesAplazadasBD bdVacacionesAplazadas;

        public VacacionesAplazadasPrc(Motor MotorBD): base(MotorBD)
        {
            this.bdVacacionesAplazadas = new VacacionesAplazadasBD (MotorBD);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.bdVacacionesAplazadas.Dispose();
            }
            this.bdVacacionesAplazadas = null;
            base.Dispose(disposing);
        }

        public void EjecutarInsercion(decimal NumVinculacion, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            decimal Proceso;
            decimal ProcesoTomadas;

            // Every check runs before the first insert, so a failed check writes nothing.
            // ValidarDatosGrid also sets FechaFinDet on each grid row, and InsertarDet later
            // stores that value, so it must run first.
            this.ValidarDatosGrid(NumVinculacion);
            this.ValidarDatos(NumVinculacion);
            this.VerificarCronograma(NumVinculacion);

            // Motor.SecuenciaCodigo yields a process number over column ProcesoAplazamiento of
            // VacacionesAplazadas_TCL for this NumVinculacion. The same number keys the header and
            // every detail row below.
            Proceso = this.Motor.SecuenciaCodigo("VacacionesAplazadas_TCL", "NumVinculacion", "ProcesoAplazamiento", NumVinculacion);
            ProcesoTomadas = this.bdVacacionesAplazadas.MaxProcesoTomadas(NumVinculacion);

            this.bdVacacionesAplazadas.Insertar(NumVinculacion, Proceso, ProcesoTomadas, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);

            VacacionesAplazadasDs.DatosGridDataTable dtDatos;
            VacacionesAplazadasDs.DatosGridRow row;

            dtDatos = (VacacionesAplazadasDs.DatosGridDataTable)this.bdVacacionesAplazadas.TablaDatosGrid;

            // Reads the same table that ValidarDatosGrid checked and updated, so each row already
            // carries its computed FechaFinDet.
            for (int i = 0; i < dtDatos.Rows.Count; i++)
            { 
                row = (VacacionesAplazadasDs.DatosGridRow)dtDatos.Rows[i];
                this.bdVacacionesAplazadas.InsertarDet(NumVinculacion, Proceso, row.Periodo, row.FechaIniDet, row.FechaFinDet, row.Dias);

            }

        }

        public void ValidarDatos(decimal NumVinculacion)
        {
            // Uses a separate database object that is disposed right after the check. It throws
            // unless EsVinculacionActiva is true.
            using (VacacionesAplazadasBD bdVacacionesaplazadas = new VacacionesAplazadasBD(this.Motor))
            { 
                if (!bdVacacionesaplazadas.EsVinculacionActiva(NumVinculacion))
                    throw new System.ApplicationException("La vinculación debe estar Activa");
            }
        }

        private void ValidarDatosGrid(decimal NumVinculacion)
        {
            int CodCalendario;
            EvbeLio.CL.BD.VacacionesAplazadasDs.DatosGridDataTable dtDatos;
            EvbeLio.CL.BD.VacacionesAplazadasDs.DatosGridRow row;

            dtDatos = (VacacionesAplazadasDs.DatosGridDataTable)this.bdVacacionesAplazadas.TablaDatosGrid;

            // An empty grid is rejected before any row check runs.
            if (dtDatos.Rows.Count == 0) 
                throw new System.ApplicationException("No se ha escogido ningun periodo para gestionar");

            for (int i = 0  ; i < dtDatos.Rows.Count; i ++)
            {
                row = (VacacionesAplazadasDs.DatosGridRow)dtDatos.Rows[i];

                // FechaIniDet must lie between FechaIni and FechaFin inclusive. Dates equal to
                // either bound pass.
                if (row.FechaIniDet < row.FechaIni || row.FechaIniDet  > row.FechaFin)
                    throw new System.ApplicationException("La fecha inicial de aplazamiento debe estar contenida dentro de las fechas del rango de vacaciones tomado. Periodo " + row.Periodo);

                // Deferring exactly DiasTomados days is allowed, and only a larger count fails.
                if (row.Dias > row.DiasTomados)
                    throw new System.ApplicationException("La cantidad de dias aplazados debe ser menor o igual a la de dias tomados. Periodo " + row.Periodo);

                // DiasTipo selects how Dias becomes an end date. The result overwrites FechaFinDet
                // on the grid row itself.
                switch (row.DiasTipo)
                {
                    // The end date counts the start day. A start on day 10 with Dias 5 ends on day
                    // 14 (10 + 5 - 1). Dias is converted to double, so a fractional value keeps
                    // its fraction.
                    case "C" : 
                        row.FechaFinDet = row.FechaIniDet.AddDays((double)row.Dias - 1);
                        break;
                    case "D" :
                        // Fecha.SumaDias30 gets Dias cast to int, which truncates, so 5.9 becomes
                        // 5.
                        row.FechaFinDet = Fecha.SumaDias30(row.FechaIniDet, (int)row.Dias);
                        break;
                    // Any other DiasTipo, including an empty one, goes through
                    // UtilHGBD.SumaDiasHabiles on the calendar that CodCalendario returns for this
                    // NumVinculacion. A new UtilHGBD is opened for each row that takes this
                    // branch.
                    default : 
                        using (UtilHGBD bdUtil = new UtilHGBD(this.Motor))
                        {
                            CodCalendario = bdUtil.CodCalendario(NumVinculacion);
                            row.FechaFinDet = bdUtil.SumaDiasHabiles(CodCalendario, row.FechaIniDet, (int)row.Dias);
                        }
                        break;
                }

                // The computed end date must also fall within FechaIni to FechaFin inclusive. A
                // long Dias value can pass the earlier checks and still fail here.
                if (row.FechaFinDet < row.FechaIni || row.FechaFinDet > row.FechaFin)
                    throw new System.ApplicationException("La fecha final de aplazamiento debe estar contenida dentro de las fechas del rango de vacaciones tomado. Periodo " + row.Periodo);
            }

        }

        /// <summary>
        /// Loads one period into the field's database object. It must be called on this same
        /// instance before EjecutarInsercion, which reads TablaDatosGrid from that field.
        /// </summary>
        public void CargarDatosGrid(decimal Periodo, DateTime FechaIni, DateTime FechaFin, decimal DiasTomados, string DiasTipo, DateTime FechaIniDet, decimal Dias)
        {
            this.bdVacacionesAplazadas.CargarDatosGrid(Periodo, FechaIni, FechaFin, DiasTomados, DiasTipo, FechaIniDet, Dias);
        }

        /// <summary>
        /// Takes the last detail of the vinculación, then its CodFrecuencia, and asks
        /// CronogramaNovedad for novelty type Otra. When ObtenerEstado is false, the exception
        /// carries the schedule's own message.
        /// </summary>
        private void VerificarCronograma(decimal Numvinculacion)
        {
            using (UtilHGBD bdUtil = new UtilHGBD(this.Motor))
            using(EvbeLio.PP.BD.VinculacionDetBD bdvinculaciondet = new EvbeLio.PP.BD.VinculacionDetBD(this.Motor))
            {
                EVROLIN.HG.BD.EstadoCronograma Estado;
                decimal NvinculacionDet;
                decimal CodFrecuencia;

                NvinculacionDet = bdvinculaciondet.ObtenerVinculacionDetUltima(Numvinculacion);

                CodFrecuencia = bdUtil.CodFrecuencia(Numvinculacion, NvinculacionDet);

                Estado = bdUtil.CronogramaNovedad(EVROLIN.HG.BD.enumNovedadTipo.Otra, null, CodFrecuencia);

                if (!Estado.ObtenerEstado()) throw new ApplicationException(Estado.ObtenerMensaje().ToString());
            }
        }

        public void BorrarVacacionesAplazadas(decimal NumVinculacion, decimal ProcesoAplazamiento)
        {
            // Deletion is refused while VacacionesTomadasApEnProceso reports an enjoyment of this
            // deferral in progress.
            if (this.bdVacacionesAplazadas.VacacionesTomadasApEnProceso(NumVinculacion, ProcesoAplazamiento))
                throw new System.ApplicationException("No se puede eliminar el registro, se encuentran en proceso un disfrute de vacaciones aplazadas de este periodo");

            // Detail rows are removed before the header row that shares NumVinculacion and
            // ProcesoAplazamiento.
            this.bdVacacionesAplazadas.BorrarDet(NumVinculacion, ProcesoAplazamiento);
            this.bdVacacionesAplazadas.Borrar(NumVinculacion, ProcesoAplazamiento);
        }

        public System.Data.IDbCommand CargarFiltro(string NumVinculacion)
        {
            using (EvbeLio.CL.BD.VacacionesAplazadasBD cVacacionesaplazadasbd = new EvbeLio.CL.BD.VacacionesAplazadasBD (this.Motor))
            {
                return cVacacionesaplazadasbd.CargarFiltro(NumVinculacion);
            }
        }

        /// <summary>
        /// Returns false whenever ValidarPeriodoAplazado is true for this period and process. Only
        /// otherwise does ValidarPeriodo decide the result.
        /// </summary>
        public bool ValidarPeriodo(decimal NumVinculacion, decimal Periodo, decimal Proceso)
        {
            using (EvbeLio.CL.BD.VacacionesAplazadasBD cVacacionesaplazadasbd = new EvbeLio.CL.BD.VacacionesAplazadasBD (this.Motor))
            {
                if (cVacacionesaplazadasbd.ValidarPeriodoAplazado(NumVinculacion, Periodo, Proceso))
                    return false;

                return cVacacionesaplazadasbd.ValidarPeriodo(NumVinculacion, Periodo);
            }
        }

    }
}
