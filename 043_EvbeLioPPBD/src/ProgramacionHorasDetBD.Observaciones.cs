/*
 * Reads and writes hour-scheduling data for a partial data-access class. One query sums scheduled
 * hours per month and year, and another lists hour subtypes whose type code is 4. The other three
 * methods keep one observation text per programming code and link number. InsertarObservacion
 * reads the stored text first and then inserts, updates or deletes it, so callers use it for every
 * save, including clearing. The observation commands run on the shared Motor and cnBD, and the
 * LINQ queries open their own context.
 */
using EvbeLio.PP.BD;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.BD
{
    public partial class ProgramacionHorasDetBD : BaseBD
    {
        /// <summary>
        /// Returns one row per type, subtype, month and year for a single programming, link and
        /// link detail, with HORAS summed over that group. For example, two rows of the same type
        /// and subtype starting in the same month, with 2 and 3 hours, give one row with HORAS 5. A
        /// row in the next month forms its own group. No matching rows give an empty list.
        /// </summary>
        public List<ProgramacionHorasDetFiltro> FiltroAgrupadoHoras(ProgramacionHorasDet_MPP Modelo)
        {
            List<ProgramacionHorasDetFiltro> Lista = new List<ProgramacionHorasDetFiltro>();
            using (BDContextoProgramacionHoras C = new BDContextoProgramacionHoras(Motor))
            {
                DbSet<ProgramacionHorasDet_VPP> TablaProgramacionHoras = C.ProgramacionHorasDet_VPP;

                // The query is deferred and is built here but not run yet. Month and year come
                // from FECHAHORAINI, so hours are grouped by the month in which each block starts.
                var listadoHoras = TablaProgramacionHoras.Where(phd => phd.CODPROGRAMACION == Modelo.CODPROGRAMACION &&
                                                                        phd.NUMVINCULACION == Modelo.NUMVINCULACION &&
                                                                        phd.VINCULACIONDET == Modelo.VINCULACIONDET)
                                                        .Select(phd => new
                                                        {
                                                            phd.CODPROGRAMACION,
                                                            phd.CODTIPOHORA,
                                                            phd.CODSUBTIPOHORA,
                                                            phd.NUMVINCULACION,
                                                            phd.VINCULACIONDET,
                                                            phd.HORAS,
                                                            phd.FECHAHORAINI
                                                        })
                                                        .GroupBy(x => new
                                                        {
                                                            CODPROGRAMACION = x.CODPROGRAMACION,
                                                            CODTIPOHORA = x.CODTIPOHORA,
                                                            CODSUBTIPOHORA = x.CODSUBTIPOHORA,
                                                            NUMVINCULACION = x.NUMVINCULACION,
                                                            VINCULACIONDET = x.VINCULACIONDET,
                                                            MES = x.FECHAHORAINI.Month,
                                                            ANIO = x.FECHAHORAINI.Year
                                                        })
                                                        .Select(grp => new
                                                        {
                                                            grp.Key.CODPROGRAMACION,
                                                            grp.Key.CODTIPOHORA,
                                                            grp.Key.CODSUBTIPOHORA,
                                                            grp.Key.NUMVINCULACION,
                                                            grp.Key.VINCULACIONDET,
                                                            grp.Key.MES,
                                                            grp.Key.ANIO,
                                                            HORAS = grp.Sum(x => x.HORAS)
                                                        });

                // Looping over the query runs it against the database. The loop must therefore
                // stay inside the using block, while the context is still open.
                foreach (var item in listadoHoras)
                {
                    Lista.Add(new ProgramacionHorasDetFiltro
                    {
                        CODPROGRAMACION = item.CODPROGRAMACION,
                        CODTIPOHORA = item.CODTIPOHORA,
                        CODSUBTIPOHORA = item.CODSUBTIPOHORA,
                        NUMVINCULACION = item.NUMVINCULACION,
                        VINCULACIONDET = item.VINCULACIONDET,
                        MES = item.MES,
                        ANIO = item.ANIO,
                        HORAS = item.HORAS
                    });
                }
            }
            return Lista;
        }

        /// <summary>
        /// Reads the stored observation text for one programming code and link number.
        /// InsertarObservacion and EliminarObservacion both call this first and treat a null, empty
        /// or whitespace result as having no observation.
        /// </summary>
        public string ObtenerObservacionProgramacion(decimal CodProgramacion, decimal NumVinculacion)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {

                // The text from each CrearParam call is spliced into the SQL where its value
                // belongs. The values are not written into the SQL themselves.
                cmd.CommandText = @"SELECT OBSERVACION 
                                    FROM OBSERVACIONPROGRAMACION_TPP 
                                    WHERE CODPROGRAMACION = " + Motor.CrearParam(cmd, "CodProgramacion", CodProgramacion) + " AND "
                      + "NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion);

                string Observacion = Motor.LeerEscalar(cmd, "").ToString();
                return Observacion;
            }
        }

        /// <summary>
        /// Saves an observation by comparing it with the stored one. Stored blank and new text
        /// gives an insert, stored text and new blank gives a delete, and both non-blank gives an
        /// update. When both are blank, nothing runs and no row is created.
        /// </summary>
        public void InsertarObservacion(decimal CodProgramacion, decimal NumVinculacion, string Observacion)
        {
            string obsAnterior = ObtenerObservacionProgramacion(CodProgramacion, NumVinculacion);
            if (string.IsNullOrWhiteSpace(obsAnterior) && !string.IsNullOrWhiteSpace(Observacion)) //Inserta
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    cmd.CommandText = @"INSERT INTO OBSERVACIONPROGRAMACION_TPP (CODPROGRAMACION, NUMVINCULACION, OBSERVACION) " +
                                      "VALUES (" + Motor.CrearParam(cmd, "CodProgramacion", CodProgramacion)
                        + "," + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion)
                        + "," + Motor.CrearParam(cmd, "Observacion", Observacion) + ") ";

                    Motor.EjecutarNoQuery(cmd);
                }
            }
            else if (!string.IsNullOrWhiteSpace(obsAnterior) && string.IsNullOrWhiteSpace(Observacion)) //Elimina
            {
                EliminarObservacion(CodProgramacion, NumVinculacion);
            }
            else if (!string.IsNullOrWhiteSpace(obsAnterior) && !string.IsNullOrWhiteSpace(Observacion)) //Actualiza
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    // The update touches every row with this programming code and link number. The
                    // insert branch runs only when the read found no usable text.
                    cmd.CommandText = @"UPDATE OBSERVACIONPROGRAMACION_TPP SET OBSERVACION = " + Motor.CrearParam(cmd, "Observacion", Observacion)
                                    + " WHERE CODPROGRAMACION = " + Motor.CrearParam(cmd, "CodProgramacion", CodProgramacion)
                                    + " AND NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion);

                    Motor.EjecutarNoQuery(cmd);
                }
            }
        }

        /// <summary>
        /// Deletes the observation only if a non-blank one is stored. If none is stored, no command
        /// runs.
        /// </summary>
        public void EliminarObservacion(decimal CodProgramacion, decimal NumVinculacion)
        {
            string obsAnterior = ObtenerObservacionProgramacion(CodProgramacion, NumVinculacion);
            if (!string.IsNullOrWhiteSpace(obsAnterior))
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    cmd.CommandText = @"DELETE FROM OBSERVACIONPROGRAMACION_TPP 
                                        WHERE CODPROGRAMACION=" + Motor.CrearParam(cmd, "CodProgramacion", CodProgramacion)
                                    + " AND NUMVINCULACION=" + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion);

                    Motor.EjecutarNoQuery(cmd);
                }
            }
        }

        public List<SubTipoHoraProgramacion_MVPP> SubTipoHoraAdministrativo()
        {
            using (BDContextoProgramacionHoras C = new BDContextoProgramacionHoras(Motor))
            {
                DbSet<SubTipoHoraProgramacion_MVPP> TablaSubTipoHoras = BDContexto.SubTipoHoraProgramacion_MVPP;
                // Only subtypes with type code 4 are returned. ToList runs the query before the
                // using block disposes the context.
                var listadoHoras = TablaSubTipoHoras.Where(PHD => PHD.CODTIPOHORA == 4);
                return listadoHoras.ToList();
            }
        }
    }
}
