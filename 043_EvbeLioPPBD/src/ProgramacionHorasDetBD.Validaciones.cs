/*
 * Answers scheduling checks for hour-programming detail records: whether a date is a non-working
 * day on a linkage's calendar, the hours scheduled in a month or a week, the recognized minutes
 * for a minute count, and how many programmings an employee has. Some methods query through a
 * BDContextoProgramacionHoras context built from the shared Motor, and others build parameterized
 * SQL through Motor on cnBD. Each method opens and disposes its own context or command, so the
 * calls can be made in any order.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using System.Data.Entity;
using System.Linq.Expressions;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.EO.Modelo;
using Oracle.ManagedDataAccess.Client;
using System.Xml.Serialization;

namespace EvbeLio.PP.BD
{
    public partial class ProgramacionHorasDetBD : BaseBD
    {
        /// <summary>
        /// Verificar si los vínculos deben programar
        /// </summary>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        /// creado 17/ene/2022
        public Boolean ValidarFechaNoHabil(ProgramacionHorasDetFiltro Modelo)
        {
            bool varRetorno = false;

            VinculacionFiltroH oVinculacionFiltroH = null;
            using (BDContextoProgramacionHoras db = new BDContextoProgramacionHoras(this.Motor))
            {
                // The query starts from every row of Vinculacion_MPP and narrows only by the
                // filter values that are above zero. If neither value is positive, FirstOrDefault
                // takes whichever linkage the database returns first.
                var querytotal = from v in db.Vinculacion_MPP
                                 select new
                                 {
                                     v.CODEMPLEADO,
                                     v.NUMVINCULACION,
                                     v.CODCALENDARIO
                                 };
                if (Modelo.NUMVINCULACION > 0)
                    querytotal = querytotal.Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION);
                if (Modelo.CODCALENDARIO > 0)
                    querytotal = querytotal.Where(x => x.CODCALENDARIO == Modelo.CODCALENDARIO);
                // ToList runs the query before the rows are mapped into VinculacionFiltroH, and
                // only the first match is kept.
                oVinculacionFiltroH = querytotal.ToList().Select(x => new VinculacionFiltroH()
                {
                    CODEMPLEADO = x.CODEMPLEADO,
                    NUMVINCULACION = x.NUMVINCULACION,
                    CODCALENDARIO = x.CODCALENDARIO
                }).ToList().FirstOrDefault();
                // When no linkage matches, the method returns false without reading the calendar.
                if (oVinculacionFiltroH != null)
                {
                    // The start date is used when present and the end date otherwise. Dropping the
                    // time part lets it equal the truncated FECHANOHABIL, so 2022-01-17 08:30 is
                    // compared as 2022-01-17. If both dates are null, Fecha is null.
                    DateTime? Fecha = (Modelo.FECHAHORAINI.HasValue ? Modelo.FECHAHORAINI : Modelo.FECHAHORAFIN)?.Date;
                    using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                    {
                        // The FechaProgramacion parameter is created here without a value and is
                        // filled by the next line before the command runs.
                        cmdTransaccionFactory.CommandText = "SELECT FECHANOHABIL FROM CALENDARIODET_TH WHERE 1 = 1 AND CODCALENDARIO = " + Motor.CrearParam(cmdTransaccionFactory, "CodCalendario", oVinculacionFiltroH.CODCALENDARIO) + " AND " + Motor.Sql.TruncDate("FECHANOHABIL") + " = " + Motor.CrearParam(cmdTransaccionFactory, "FechaProgramacion");
                        Motor.ValorParam(cmdTransaccionFactory, "FechaProgramacion", Fecha);
                        // A non-blank scalar means the calendar has that date as non-working, so
                        // the result is true. With the empty default no row was found and the
                        // result is false.
                        varRetorno = !string.IsNullOrWhiteSpace(Motor.LeerEscalar(cmdTransaccionFactory, "").ToString());
                    }
                }
            }
            return varRetorno;

        }
        /// <summary>
        /// Obtener las horas programadas del mes por programación
        /// </summary>
        /// <param name="Numvinculacion"></param>
        /// <param name="Anio"></param>
        /// <param name="Mes"></param>
        /// <returns></returns>
        public decimal SeleccionarHorasMes(decimal Numvinculacion, decimal Anio, decimal Mes)
        {

            int HorasTotales = 0;
            using (BDContextoProgramacionHoras db = new BDContextoProgramacionHoras(this.Motor))
            {
                // Because the filter already fixes one linkage, year and month, the grouping
                // yields at most one group. Casting the sum to int drops the fraction, so 7.5 and
                // 8.25 hours total 15, not 15.75.
                var query = db.ProgramacionHorasDet_MPP
                    .Where(x => x.NUMVINCULACION == Numvinculacion && x.FECHAHORAFIN.Year == Anio && x.FECHAHORAFIN.Month == Mes)
                    .GroupBy(grp => new
                    {
                        grp.NUMVINCULACION,
                        Mes = grp.FECHAHORAFIN.Month,
                    })
                    .Select(sel => new
                    {
                        sel.Key.NUMVINCULACION,
                        sel.Key.Mes,
                        TOTALHORAS = (int)sel.Sum(x => x.HORAS)
                    })
                    .FirstOrDefault();
                // With no programming in that month, the total stays 0.
                if (query != null)
                    HorasTotales = query.TOTALHORAS;
                return HorasTotales;
            }
        }
        /// <summary>
        /// Obtener horas programadas por semana
        /// </summary>
        /// <param name="Anio"></param>
        /// <param name="NumVinculacion"></param>
        /// <param name="Mes"></param>
        /// <param name="semana"></param>
        /// <param name="codTipoJornada"></param>
        /// <returns></returns>
        public decimal SeleccionarHorasSemana(decimal Anio, decimal NumVinculacion, decimal Mes, decimal semana, decimal CodTipoJornada)
        {
            var decHoras = 0.0m;
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                // The weekly total is read already aggregated from HORASPROGRAMACIONSEMANA_VPP and
                // rounded to six decimals.
                cmdTransaccionFactory.CommandText = "SELECT ROUND(TOTALHORAS,6)  FROM HORASPROGRAMACIONSEMANA_VPP " +
                    " WHERE ANIO = " + Motor.CrearParam(cmdTransaccionFactory, "Anio", Anio) +
                        " AND NUMVINCULACION = " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion) +
                        " AND MES = " + Motor.CrearParam(cmdTransaccionFactory, "Mes", Mes) +
                        " AND SEMANA = " + Motor.CrearParam(cmdTransaccionFactory, "Semana", semana) +
                        " AND CODTIPOJORNADA = " + Motor.CrearParam(cmdTransaccionFactory, "CODTIPOJORNADA", CodTipoJornada);

                // When no row matches, the default "0" gives 0. The text is parsed with the
                // current culture's number format.
                decHoras = decimal.Parse(Motor.LeerEscalar(cmdTransaccionFactory, "0").ToString());
            }
            return decHoras;

        }
        /// <summary>
        /// Obtener el numero de minutos reconocidos
        /// </summary>
        /// <param name="Minutos"></param>
        /// <returns></returns>
        /// creado 23/May/2022
        public decimal ObtenerMinutosReconocidos(decimal Minutos)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                // The Minutos parameter is created once and referenced again by name, so the same
                // value is checked against both bounds. A row of 'RangoMinReconocidos' matches
                // when VALOR2 <= Minutos <= VALOR3, and its VALOR4 is returned. For example, 15
                // minutes fits a range of 10 to 20.
                cmdTransaccionFactory.CommandText = "SELECT VALOR4 MINRECONOCIDOS FROM LISTAVALOR_TH WHERE CODLISTAVALOR='RangoMinReconocidos' AND " + Motor.CrearParam(cmdTransaccionFactory, "Minutos", Minutos) + " >= " + Motor.Sql.ConvNumber("VALOR2") + " AND " + Motor.NombreParam("Minutos") + " <= " + Motor.Sql.ConvNumber("VALOR3");
                return decimal.Parse(Motor.LeerEscalar(cmdTransaccionFactory, "0").ToString());
            }

        }
        /// <summary>
        /// Contar las programaciones del empleado
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public int CountProgramacionesEmpleado(decimal CodEmpleado)
        {
            using (BDContextoProgramacionHoras db = new BDContextoProgramacionHoras(this.Motor))
            {
                // The count is taken from the ProgramacionHorasDet_VPP view rather than the detail
                // table, and it is 0 when the employee has no rows.
                return db.ProgramacionHorasDet_VPP
                    .Where(x => x.CODEMPLEADO == CodEmpleado)
                    .Count();
            }
        }
    }
}
