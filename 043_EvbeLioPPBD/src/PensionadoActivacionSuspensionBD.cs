/*
 * Reads pensioner activation, suspension and retirement data through a nomina-pensionado EF
 * context that the instance creates and owns. CargarFiltro builds a raw SQL query over
 * ACTIVACIONSUSPENSION_VPP, runs it capped at 200 rows, and hands the uncapped query back through
 * an out parameter in export form. The other methods run LINQ queries over that same context: the
 * pensioner's last applied novelty, vinculation dates, vinculation detail periods, and whether the
 * employee has an email. The context lives until Dispose, so every query must run before the
 * object is disposed.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.GE.Modelo;

namespace EvbeLio.PP.BD
{
    public class PensionadoActivacionSuspensionBD : BaseBD
    {
        #region CONSTRUCTORES
        /// <summary>
        /// Created once in the constructor from the base class Motor and shared by all queries;
        /// released and nulled in Dispose.
        /// </summary>
        private BDContextoNominaPensionado _contexto;

        public PensionadoActivacionSuspensionBD(Motor motor)
            : base(motor)
        {
            _contexto = new BDContextoNominaPensionado(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on an explicit dispose, but the field is cleared in
            // both cases before the base cleanup runs.
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }
        #endregion
        
        #region METODOS
        /// <summary>
        /// Returns at most 200 matching rows. On return, sqlQuery holds the unlimited query as
        /// rewritten by UtilHGBD for export, not the query that was executed.
        /// </summary>
        public List<PensionadoActivacionSuspensionItem_M> CargarFiltro(PensionadoActivacionSuspensionFiltro_M modelo, out string sqlQuery)
        {
            #region Sql - Parametros
            List<object> listaParametros = new List<object>();

            // The SELECT list and the novelty filter both depend on CodTipoNovedad: 1 takes the
            // suspension columns and POSIBLESUSPENSION, 2 the activation columns, 3 the retirement
            // columns, otherwise the generic ASU columns. CrearParamEF is called for the state 1m
            // and then for employee, pensioner type and action, always in that order. A null
            // filter still adds a parameter with GetValueOrDefault (0), so the list always has
            // four entries. The error filter adds no parameter.
            sqlQuery = @"SELECT ASU.NUMVINCULACION, ASU.TIPODOCUMENTO, ASU.NUMDOCUMENTO NUMERODOCUMENTO, ASU.EMPLEADO, ASU.TIPOPRESTACION TIPOPENSION, ASU.CODPENSIONADOTIPO CODTIPOPENSIONADO, ASU.PENSIONADOTIPO TIPOPENSIONADO, 
            " + Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "ASU.CODACCION") + @" CODACCION, " + 
                                      Motor.Sql.ValorHomologado
                                      (
                                        Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "0"),
                                        "1", "'SUSPENSIÓN'", 
                                        "2", "'ACTIVACIÓN'", 
                                        "3", "'RETIRO'", 
                                        "ASU.ACCION") + @" ACCION,
                                        " + Motor.Sql.ValorHomologado
                                              (
                                                Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "0"),
                                                "1", "ASU.SUSPENSIONFECHA", 
                                                "2", "ASU.ACTIVACIONFECHA", 
                                                "3", "ASU.RETIROFECHA", 
                                                "ASU.FECHA") + @" FECHA," + 
                                                Motor.Sql.ValorHomologado
                                                (
                                                  Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "0"),
                                                  "1", "ASU.SUSPENSIONSITUACION", 
                                                  "2", "ASU.ACTIVACIONSITUACION", 
                                                  "3", "ASU.RETIROCAUSA", 
                                                  "ASU.SITUACION") + @" SITUACION," + 
                                                  Motor.Sql.ValorHomologado
                                                  (
                                                    Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "0"),
                                                    "1", "ASU.SUSPENSIONNOVEDAD", 
                                                    "2", "ASU.ACTIVACIONNOVEDAD", 
                                                    "ASU.NOVEDAD") + @" NOVEDAD,
                                                    ASU.ERRORSUSACTRET ERROR, ASU.VINCULACIONESTADO VINCULACIONESTADO, ASU.SITUACIONACTUAL SITUACIONACTUAL, ASU.NOVEDADACTUAL NOVEDADACTUAL
                                                    FROM ACTIVACIONSUSPENSION_VPP ASU
             WHERE ASU.CODVINCULACIONESTADO = " + Motor.CrearParamEF(listaParametros, 1m) + @" AND ( " + Motor.Sql.CompararBoolNegativo(modelo.CodEmpleado) + @" OR ASU.CODEMPLEADO = " + Motor.CrearParamEF(listaParametros, modelo.CodEmpleado.GetValueOrDefault()) + @" ) AND ( " + Motor.Sql.CompararBoolNegativo(modelo.CodTipoNovedad) + @" OR ( " + Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "0") + @" = 1 AND ASU.POSIBLESUSPENSION = 'S' ) OR ( " + Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "0") + @" = 2 AND ASU.POSIBLEACTIVACION = 'S' ) OR ( " + Motor.Sql.ValorOpcional(modelo.CodTipoNovedad, "0") + @" = 3 AND ASU.POSIBLERETIRO = 'S' ) ) AND ( " + Motor.Sql.CompararBoolNegativo(modelo.CodTipoPensionado) + @" OR ASU.CODPENSIONADOTIPO = " + Motor.CrearParamEF(listaParametros, modelo.CodTipoPensionado.GetValueOrDefault()) + @" ) AND ( " + Motor.Sql.CompararBoolNegativo(modelo.CodPensionadoAccion) + @" OR ASU.CODPENSIONADOACCION = " + Motor.CrearParamEF(listaParametros, modelo.CodPensionadoAccion.GetValueOrDefault()) + @" ) AND ( " + Motor.Sql.CompararBoolNegativo(modelo.MostrarConError) + @" OR ASU.ERRORSUSACTRET IS NOT NULL )";
            #endregion

            #region Filtrar Resultados
            // The inner query is wrapped so that ROWNUM caps the result at 200 rows. This cap
            // applies only to the grid data.
            string sqlQueryRownum = "SELECT * FROM (" + sqlQuery + ") T WHERE ROWNUM <= " + 200;
            var resultado = _contexto.Database.SqlQuery<PensionadoActivacionSuspensionItem_M>(sqlQueryRownum, listaParametros.ToArray()).ToList();
            #endregion

            #region Exportar
            UtilHGBD utilHGBD = new UtilHGBD(Motor);

            // sqlQuery is overwritten only after the grid query has run. The export query is built
            // from the unwrapped SQL and the same parameter list.
            sqlQuery = utilHGBD.ObtenerQueryParaExportar(sqlQuery, listaParametros);
            #endregion

            return resultado;
        }

        /// <summary>
        /// Datos base de la pantalla de activación y suspensión: vinculación, empleado y última novedad aplicada del
        /// pensionado; null si la vinculación no es de un pensionado (017 PensionadoActivacionSuspensionPrc.CargarParaEditar).
        /// </summary>
        public PensionadoActivacionSuspension_M CargarParaEditar(decimal numVinculacion)
        {
            // The anonymous projection keeps the SQL to three columns. The mapped model is built
            // in memory after ToList.
            return _contexto.Pensionado_MPP.Where(x => x.NUMVINCULACION == numVinculacion)
                .Select(x => new { x.NUMVINCULACION, x.CODEMPLEADO, x.ULTIMANOVEDADAPLICADA }).ToList()
                .Select(x => new PensionadoActivacionSuspension_M
                {
                    NumVinculacion = x.NUMVINCULACION,
                    CodEmpleado = x.CODEMPLEADO,
                    UltimaNovedadAplicada = x.ULTIMANOVEDADAPLICADA
                }).FirstOrDefault();
        }

        public ActivacionSuspensionVinculacion_M CargarVinculacion(decimal numVinculacion)
        {            
            // FirstOrDefault makes the result null when no vinculation has that number.
            var resultado  = (from v in _contexto.Vinculacion_MPP
                              where v.NUMVINCULACION == numVinculacion
                              select new ActivacionSuspensionVinculacion_M
                              {
                                  // The effectiveness date comes from the company-entry date,
                                  // while FechaIngreso comes from the payroll-entry date.
                                  FechaEfectividad =  v.FECHAINGRESOEMPRESA,
                                  FechaIngreso = v.FECHAINGRESONOMINA,
                                  NumeroRadicacionFer = v.POSESIONNUMERO
                              }).FirstOrDefault();

            return resultado;            
        }



        public List<ActivacionSuspensionVinculacionDet_M> CargarVinculacionDet(decimal numVinculacion)
        {
            // Only detail rows with a start date and TIPOREG 1 or 2 are kept. The inner join also
            // drops any row whose labor situation code has no SitLaboral_MPP match. The result is
            // an empty list when nothing qualifies.
            var resultado = (from vd in _contexto.VinculacionDet_MPP
                             join sl in _contexto.SitLaboral_MPP on vd.CODSITUACIONLABORAL equals sl.CODSITUACIONLABORAL
                             where vd.NUMVINCULACION == numVinculacion && vd.FECHAINI.HasValue && (vd.TIPOREG == 1 || vd.TIPOREG == 2)
                             select new ActivacionSuspensionVinculacionDet_M
                             {
                                 // The HasValue condition in the where clause guarantees that
                                 // .Value has a value here.
                                 FechaIni = vd.FECHAINI.Value,
                                 FechaFin = vd.FECHAFIN,
                                 CodSituacionLaboral = vd.CODSITUACIONLABORAL, 
                                 SituacionLaboral = sl.SITUACIONLABORAL,
                                 ValorMesada = vd.BASICO
                             }).ToList();

            return resultado;
        }

        public bool ValidarExisteCorreoElectronico(decimal codEmpleado)
        {
            // Returns true when any employee row with this code has a non-null, non-empty EMAIL. A
            // value made only of spaces counts as present, and false results when the employee
            // does not exist.
            return (from e in _contexto.Empleado_MPP
                    where e.CODEMPLEADO == codEmpleado && !string.IsNullOrEmpty(e.EMAIL)
                    select e.EMAIL
                    ).Any();
        }
        #endregion
    }
}
