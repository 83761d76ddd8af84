/*
 * Answers date-based questions about the detail rows of a vinculation (VINCULACIONDET) and returns
 * a single value each time. Each method opens its own BDContextoCaracteristicaOcurrencia on Motor,
 * runs one query and takes the first result inside the using block. RetiroProyectado uses LINQ
 * over the context sets. The other three build SQL text with the parameters interpolated and run
 * it through Database.SqlQuery<decimal>. On no match they return the default value, false or 0.
 */
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.EO.BD
{
    public partial class CaracteristicaOcurrenciaDB : BaseBD
    {

        /// <summary>
        /// Joins each detail row to its frequency on CODFRECUENCIA. It keeps rows of the given
        /// vinculation with TIPOREG 2 whose frequency ended before RetiroFecha, and yields whether
        /// the first such row has CODEMPLEADO above zero. The query has no ordering, so which
        /// matching row decides the result is left to the database.
        /// </summary>
        public Boolean RetiroProyectado(DateTime RetiroFecha, decimal Numvinculacion)
        {
            // FirstOrDefault runs the query here, before the context is disposed at the end of the
            // block.
            using (var context = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var VinculacionDet_BD = context.VinculacionDet_MPP;
                var EmpleadoFrecuencia_BD = context.Frecuencia_MCL;

                // Unir VinculacionDet_MPP con Frecuencia_MCL
                var query = from vd in VinculacionDet_BD
                            join f in EmpleadoFrecuencia_BD on vd.CODFRECUENCIA equals f.CODFRECUENCIA
                            where vd.NUMVINCULACION == Numvinculacion
                            && vd.TIPOREG == 2
                            && RetiroFecha > f.FECHAFIN
                            select vd.CODEMPLEADO > 0;
                //Retornar.
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// Obtiene el encargado de forma jerarquica  
        /// </summary>
        public decimal EncargadoPorFechas(decimal Numvinculacion, DateTime Fecha)
        {
            using (var context = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // VD1 holds the given vinculation's rows and VD2 the rows whose CODOCURRENCIAREF
                // points at a VD1 occurrence. The first branch takes VD2 rows whose range, with
                // FECHAFIN + 1 as the upper bound, covers Fecha. The second branch takes
                // open-ended VD2 rows (no FECHAFIN) that started on or before Fecha. Its NOT
                // EXISTS repeats the first branch's condition, so it yields rows only when the
                // first branch found none.
                var query = $@"
                            SELECT DISTINCT VD2.NUMVINCULACION 
                            FROM VINCULACIONDET_TPP VD1
                            INNER JOIN VINCULACIONDET_TPP VD2 ON VD1.CODOCURRENCIA = VD2.CODOCURRENCIAREF
                            WHERE 
                              VD1.NUMVINCULACION = {Numvinculacion}
                              AND {Motor.Sql.Fecha(Fecha)} BETWEEN VD2.FECHAINI AND (VD2.FECHAFIN + 1)

                            UNION ALL

                            SELECT DISTINCT VD2.NUMVINCULACION 
                            FROM VINCULACIONDET_TPP VD1
                            INNER JOIN VINCULACIONDET_TPP VD2 ON VD1.CODOCURRENCIA = VD2.CODOCURRENCIAREF
                            WHERE 
                              VD1.NUMVINCULACION = {Numvinculacion}
                              AND VD2.FECHAFIN IS NULL
                              and {Motor.Sql.Fecha(Fecha)} >=  VD2.FECHAINI
                              AND NOT EXISTS (
                                SELECT 1
                                FROM VINCULACIONDET_TPP VD1X
                                INNER JOIN VINCULACIONDET_TPP VD2X ON VD1X.CODOCURRENCIA = VD2X.CODOCURRENCIAREF
                                WHERE 
                                  VD1X.NUMVINCULACION = {Numvinculacion}
                                  AND {Motor.Sql.Fecha(Fecha)} BETWEEN VD2X.FECHAINI AND (VD2X.FECHAFIN + 1)
                              )
                            ";
                // The first column is mapped to decimal. If both branches find nothing the result
                // is 0. If several vinculations qualify, the unordered first one is returned.
                var Query = context.Database.SqlQuery<decimal>(query).FirstOrDefault();
                return Query;
            }
        }
        /// <summary>
        /// Same two-branch date logic as EncargadoPorFechas, but with the join reversed. VD2 is the
        /// row whose CODOCURRENCIA is referenced by VD1.CODOCURRENCIAREF, so this finds the row the
        /// vinculation points to rather than rows pointing at it.
        /// </summary>
        public decimal EncargadoPorTipoSituacionLaboral(decimal Numvinculacion, DateTime Fecha)
        {
            using (var context = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var query = $@"
                            SELECT DISTINCT VD2.NUMVINCULACION 
                            FROM VINCULACIONDET_TPP VD1
                            INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.CODOCURRENCIA = VD1.CODOCURRENCIAREF
                            WHERE 
                              VD1.NUMVINCULACION = {Numvinculacion}
                              AND {Motor.Sql.Fecha(Fecha)} BETWEEN VD2.FECHAINI AND (VD2.FECHAFIN + 1)

                            UNION ALL

                            SELECT DISTINCT VD2.NUMVINCULACION 
                            FROM VINCULACIONDET_TPP VD1
                            INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.CODOCURRENCIA = VD1.CODOCURRENCIAREF
                            WHERE 
                              VD1.NUMVINCULACION = {Numvinculacion}
                              AND VD2.FECHAFIN IS NULL
                              and {Motor.Sql.Fecha(Fecha)} >=  VD2.FECHAINI
                              AND NOT EXISTS (
                                SELECT 1
                                FROM VINCULACIONDET_TPP VD1X
                                INNER JOIN VINCULACIONDET_TPP VD2X ON VD2X.CODOCURRENCIA = VD1X.CODOCURRENCIAREF
                                WHERE 
                                  VD1X.NUMVINCULACION = {Numvinculacion}
                                  AND {Motor.Sql.Fecha(Fecha)} BETWEEN VD2X.FECHAINI AND (VD2X.FECHAFIN + 1)
                              )
                            ";
                var Query = context.Database.SqlQuery<decimal>(query).FirstOrDefault();
                return Query;
            }
        }

        /// <summary>
        /// Obtiene el codigo de ocurrencia del detalle de un vinculo en una fecha especifica
        /// </summary>
        public decimal OcurrenciaXFechasDetalle(decimal Numvinculacion, DateTime Fecha)
        {
            using (var context = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // The first branch returns the vinculation's own CODOCURRENCIA whose
                // FECHAINI..FECHAFIN range contains Fecha, inclusive and without the + 1 used
                // above. The fallback takes rows with a start date and no end date only when no
                // closed range contains Fecha. Unlike the other two queries, it does not compare
                // Fecha with FECHAINI.
                var query = $@"
                                 SELECT VD1.CODOCURRENCIA
                                FROM VINCULACIONDET_TPP VD1
                                WHERE VD1.NUMVINCULACION = {Numvinculacion}
                                AND {Motor.Sql.Fecha(Fecha)} BETWEEN VD1.FECHAINI AND VD1.FECHAFIN

                                UNION ALL

                                SELECT 
                                VD1.CODOCURRENCIA
                                FROM VINCULACIONDET_TPP VD1
                                WHERE VD1.NUMVINCULACION = {Numvinculacion}
                                  AND VD1.FECHAFIN IS NULL
                                  AND VD1.FECHAINI IS NOT NULL
                                  AND NOT EXISTS (
                                    SELECT 1
                                    FROM VINCULACIONDET_TPP V
                                    WHERE V.NUMVINCULACION = {Numvinculacion}
                                      AND {Motor.Sql.Fecha(Fecha)} BETWEEN V.FECHAINI AND V.FECHAFIN
                                  )";
                // This yields 0 when the vinculation has no row covering Fecha and no open row.
                // With several candidates, the first unordered row wins.
                var Query = context.Database.SqlQuery<decimal>(query).FirstOrDefault();
                return Query;
            }
        }

    }
}
