/*
 * Reads and updates VinculacionDet_TPP and related tables through Motor. Scalar lookups confirm
 * that codes exist, pick occurrence codes and fetch salary or frequency data, and two methods
 * update detail rows. Each method builds its own query and passes LeerEscalar a default (0, -1,
 * "0", null, an empty string or DBNull) for the case of no result. The REG constants name the
 * TIPOREG values the queries use: 2 and 3 select current rows, and CerrarVinculacionDetActual
 * moves a row from 2 to 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    public partial class VinculacionDetBD : BaseBD
    {
        /// <summary>
        /// Indica si la dependencia existe y está vigente
        /// en la fecha indicada
        /// </summary>
        /// <param name="codDependencia">Código de la dependencia</param>
        /// <param name="fecha">Fecha a validar</param>
        /// <returns>Verdadero si la dependencia existe y está vigente</returns>
        public bool EsDependenciaVigente(string codDependencia, DateTime fecha)
        {
            // A row counts when fechaini is on or before fecha and fechafin is on or after it or
            // null; the parentheses keep the null test tied to fechafin only. With no row, the
            // default 0 makes the result false.
            var sql =
                  "SELECT 1 " +
                  "FROM DEPENDENCIA_TEO " +
                  "WHERE coddependencia = " + Motor.Sql.Cadena(codDependencia) + " " +
                  " AND fechaini <= " + Motor.Sql.Fecha(fecha) + " " +
                  " AND (fechafin >= " + Motor.Sql.Fecha(fecha) + " OR fechafin IS NULL)";

            return Convert.ToInt32(Motor.LeerEscalar(sql, 0)).Equals(1);
        }

        /// <summary>
        /// TIPOREG values of VinculacionDet_TPP. The queries below write them as literals, for
        /// example IN (2, 3) for actual and projected rows, and closing a detail sets 2 to 1.
        /// </summary>
        public static readonly decimal
            REG_HISTORICO = 1,
            REG_ACTUAL = 2,
            REG_PROYECTADO = 3,
            REG_NOCONFIRMADO = 4;

        public static readonly decimal
            /*PARA INTERFAZ DE VINCULCION DETALLE*/
            NOV_INTERFAZ_VINCULACIONDETALLE = 0;


        /// <summary>
        /// Obtiene el CodOcurrencia que se reserva para el empleado
        /// </summary>
        public decimal ObtenerCodOcurrenciaReservada(decimal codEmpleado)
        {
            // Looks up the occurrence whose codempleadoreserva is this employee, with -1 passed as
            // the default.
            var sql = "SELECT codocurrencia " +
                      "FROM CargoDepOcurrencia_TEO " +
                      "WHERE codempleadoreserva = " + codEmpleado.ToString();

            return Convert.ToDecimal(Motor.LeerEscalar(sql, -1));
        }


        public decimal ObtenerCodOcurrenciaVinculacion(decimal codEmpleado, bool Ocurrencia)
        {
            var sql = string.Empty;


            // With Ocurrencia true the query prefers CODOCURRENCIA and falls back to
            // CODOCURRENCIAREF; with false it prefers the reference and falls back to
            // CODOCURRENCIA.
            if (Ocurrencia)
                sql = " SELECT CASE WHEN VD.CODOCURRENCIA IS NULL THEN VD.CODOCURRENCIAREF ELSE VD.CODOCURRENCIA END ";
            else
                sql = " SELECT CASE WHEN VD.CODOCURRENCIAREF IS NULL THEN vd.codocurrencia ELSE  VD.CODOCURRENCIAREF END ";


            // Only the employee's detail rows with tiporeg 2 or 3 are read, and only those whose
            // fechaini equals the latest such fechaini across all of that employee's
            // vinculaciones. Older details and rows of type 1 or 4 never decide the result, and -1
            // is the default.
            sql += " FROM VinculacionDet_TPP vd INNER JOIN Vinculacion_TPP v ON v.numvinculacion = vd.numvinculacion " +
               "WHERE v.codempleado = " + codEmpleado.ToString() + " AND " +
               "vd.tiporeg IN (2, 3) AND vd.fechaini = (SELECT MAX(vd2.fechaini) " +
               " FROM VinculacionDet_TPP vd2 " +
               " INNER JOIN Vinculacion_TPP v2 ON v2.numvinculacion = vd2.numvinculacion " +
               " WHERE v2.codempleado = v.codempleado " +
               " AND vd2.tiporeg IN (2, 3) " +
               ")";


            return Convert.ToDecimal(Motor.LeerEscalar(sql, -1));
        }



        public bool ValidaCodVinculacionNovedadActiva(decimal CodVinculacionNovedadActiva)
        {
            decimal cuantos;

            using (IDbCommand dbCommandBuscar = Motor.CrearCommand(cnBD))
            {
                dbCommandBuscar.CommandText = "select N.CodNovedadTipo from NOVEDADTIPO_TH N " +
                                              " where N.CodNovedadTipo=" + CodVinculacionNovedadActiva.ToString();
                // Returns the matching CodNovedadTipo or the default "0", so a code of 0 gives
                // false whether or not its row exists.
                cuantos = decimal.Parse(Motor.LeerEscalar(dbCommandBuscar, "0").ToString());
            }

            if (cuantos == 0)
                return false;

            return true;
        }

        public bool ValidaVinculacionNovedad(decimal CodVinculacionNovedad)
        {
            decimal cuantos;
            using (IDbCommand dbCommandBuscar = Motor.CrearCommand(cnBD))
            {
                dbCommandBuscar.CommandText = "SELECT CODVINCULACIONNOVEDAD FROM VINCULACIONNOVEDAD_TPP WHERE CODVINCULACIONNOVEDAD = " + CodVinculacionNovedad.ToString();
                // Convert.ToDecimal maps a null result to 0, so an absent row yields false, as
                // does a code of 0.
                cuantos = Convert.ToDecimal(Motor.LeerEscalar(dbCommandBuscar, null));

            }

            if (cuantos == 0 || cuantos.ToString() == "")
                return false;

            return true;
        }


        public bool ValidaCodActoAdministrativo(decimal CodActoAdministrativo)
        {
            decimal CodActoAdministrativo_;
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                // CrearParam receives the value here and its result is spliced into the WHERE
                // clause. A missing act or a code of 0 yields false, as in the method above.
                dbCommand.CommandText = "select A.CODACTOADMINISTRATIVO " +
                   " from ACTOADMINISTRATIVO_TH A " +

                   " where A.CODACTOADMINISTRATIVO = " + Motor.CrearParam(dbCommand, "CodActoAdministrativo", CodActoAdministrativo);
                CodActoAdministrativo_ = Convert.ToDecimal(Motor.LeerEscalar(dbCommand, null));
            }

            if (CodActoAdministrativo_ == 0 || CodActoAdministrativo_.ToString() == "")
                return false;

            return true;
        }




        public void ActualizarFechaIniLiqVinculacionDet(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaIniliq)
        {
            using (IDbCommand dbCommandBuscar = Motor.CrearCommand(cnBD))
            {
                // The placeholders are created while the text is built and get their values only
                // afterwards through ValorParam, so all three ValorParam calls must run before
                // EjecutarNoQuery. FechaModificacion takes the expression from Motor.Sql.Now().
                dbCommandBuscar.CommandText = " Update VinculacionDet_TPP " +
                                               " Set FechaIniLiq = " + Motor.CrearParam(dbCommandBuscar, "Fecha") + ", " +
                                               " FechaModificacion=" + Motor.Sql.Now() + " Where NumVinculacion = " + Motor.CrearParam(dbCommandBuscar, "NumVinculacion") +
                                               " And VinculacionDet= " + Motor.CrearParam(dbCommandBuscar, "VinculacionDet");
                Motor.ValorParam(dbCommandBuscar, "Fecha", FechaIniliq);
                Motor.ValorParam(dbCommandBuscar, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dbCommandBuscar, "VinculacionDet", VinculacionDet);
                Motor.EjecutarNoQuery(dbCommandBuscar);
            }
        }


        public decimal ObtenerVinculacionDetalle(decimal NumVinculacion)
        {
            decimal MaxVinculacion;
            MaxVinculacion = new decimal();
            IDbCommand dbCommandBuscar;
            using (dbCommandBuscar = Motor.CrearCommand(cnBD))
            {
                // Highest VINCULACIONDET among the vinculación's rows that have a FECHAINI, with 0
                // as the default; rows still lacking a start date are ignored.
                dbCommandBuscar.CommandText = "SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION=" + Motor.CrearParam(dbCommandBuscar, "NumVinculacion", NumVinculacion) + " AND FECHAINI IS NOT NULL";
            }
            MaxVinculacion = decimal.Parse(Motor.LeerEscalar(dbCommandBuscar, 0).ToString());
            return MaxVinculacion;
        }

        public object FechaInicioFrecuenciaXVinculacion(decimal NumVinculacion)
        {
            object Frecuenciaini;
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                // The subquery picks the same latest dated detail as ObtenerVinculacionDetalle and
                // joins it to Frecuencia_TCL. NombreParam reuses the NumVinculacion parameter, so
                // one ValorParam call fills both places.
                dbCommand.CommandText = " Select F.FechaIni from VinculacionDet_TPP V, Frecuencia_TCL F " +
                                        " where V.VINCULACIONDET=(SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION=" + Motor.CrearParam(dbCommand, "NumVinculacion") + " AND FECHAINI IS NOT NULL) and V.CodFrecuencia=F.CodFrecuencia " +
                                        " and NumVinculacion=" + Motor.NombreParam("NumVinculacion");
                Motor.ValorParam(dbCommand, "NumVinculacion", NumVinculacion);
                // Returned as object with DBNull.Value as default, so callers must test for DBNull
                // before treating it as a date.
                Frecuenciaini = Motor.LeerEscalar(dbCommand, DBNull.Value);
            }
            return Frecuenciaini;
        }

        /// <summary>
        /// Indica si gradoSalida tiene un rango mayor que gradoEntrada
        /// </summary>
        public bool EsGradoSuperior(string gradoEntrada, string gradoSalida)
        {
            // True only when GradoAscenso_TPP has a row from gradoEntrada to gradoSalida. This
            // checks one row of that table, not an ordering of grade values.
            var sql =
                  "SELECT 1 " +
                  "FROM GradoAscenso_TPP " +
                  "WHERE codgrado = " + Motor.Sql.Cadena(gradoEntrada) + " AND " +
                  " codgradoascenso = " + Motor.Sql.Cadena(gradoSalida);

            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(sql, 0)));
        }

        public decimal ObtenerCodOcurrencia(decimal numVinculacion, decimal vinculacionDet)
        {
            // Prefers codocurrencia and falls back to codocurrenciaref for the given detail row,
            // with 0 as the default.
            var sql = "SELECT case when codocurrencia is null then codocurrenciaref else codocurrencia end " +
                      "FROM VinculacionDet_TPP " +
                      "WHERE numvinculacion = " + Motor.Sql.Numero(numVinculacion) + " AND " +
                      "vinculaciondet = " + Motor.Sql.Numero(vinculacionDet);

            return Convert.ToDecimal(Motor.LeerEscalar(sql, 0));
        }

        ///<summary>
        ///Permite validar si el grado no se encuentra dentro de la busqueda le pondra la base existente del cargo, de lo contrario le pone la nueva
        ///</summary>
        public decimal ValidarBasico(decimal CodCargoEmpresa, string Grado, DateTime FechaIni, string CodEsquema = "0")
        {
            decimal Basico;
            Basico = new decimal();
            IDbCommand dbCommandBuscar;
            using (dbCommandBuscar = Motor.CrearCommand(cnBD))
            {
                // Takes BASICO for the cargo behind the cargo empresa at that grade, from an open
                // row (FECHAFIN null) whose FECHAINI is on or before FechaIni. When configuration
                // 6226 reads "S", the row must also match CodEsquema, as in GradoVinculacionLsSel.
                // The result is that value or the default 0.
                dbCommandBuscar.CommandText = "SELECT BASICO " +
                                               " FROM CARGOVALOR_TPP WHERE 1 = 1 " +
                                               " AND CODCARGO = (SELECT CODCARGO FROM CARGOEMPRESA_TPP WHERE CODCARGOEMPRESA = " + Motor.Sql.ConvChar(Motor.CrearParam(dbCommandBuscar, "Codcargo", CodCargoEmpresa)) + ") AND GRADO = "
                                               + Motor.CrearParam(dbCommandBuscar, "Grado", Grado) + " AND " + Motor.CrearParam(dbCommandBuscar, "FechaIni", FechaIni) + " >= FECHAINI AND FECHAFIN IS NULL " + (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) ? " AND CODESQUEMA = " + Motor.Sql.ConvChar(Motor.CrearParam(dbCommandBuscar, "CodEsquema", CodEsquema)) : "");
            }
            Basico = decimal.Parse(Motor.LeerEscalar(dbCommandBuscar, 0).ToString());
            return Basico;
        }

        /// <summary>
        /// Valida si en el rango de vinculación activa
        /// tiene un cargo tipo de cada <paramref name="sCargoTipo"/>, para guardar en la tabla VINCULACION
        /// </summary>
        public bool EsVinculacionActivaCargoTipo(decimal dNumVinculacion, string sCargoTipo)
        {
            if (string.IsNullOrWhiteSpace(sCargoTipo))
                return false;

            // Splits on commas, trims each item, strips one pair of surrounding single quotes and
            // drops empties. For example, "'A', B ,''" gives A and B, since '' strips to nothing.
            var codigosCargoTipo = sCargoTipo.Split(',')
                .Select(c => c.Trim())
                .Select(c => c.Length >= 2 && c.StartsWith("'") && c.EndsWith("'") ? c.Substring(1, c.Length - 2) : c)
                .Where(c => c.Length > 0)
                .ToList();

            if (codigosCargoTipo.Count == 0)
                return false;

            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {
                var paramVinculacion = Motor.CrearParam(dbCommand, "NUMVINCULACION", dNumVinculacion);
                var paramsCargoTipo = new List<string>();
                // Each code becomes its own parameter, CARGOTIPO0, CARGOTIPO1 and so on, so the IN
                // list holds placeholders rather than the codes' text.
                for (int i = 0; i < codigosCargoTipo.Count; i++)
                    paramsCargoTipo.Add(Motor.CrearParam(dbCommand, "CARGOTIPO" + i, codigosCargoTipo[i]).ToString());

                dbCommand.CommandText = @"
                SELECT 1
                FROM VINCULACIONDET_TPP VD
                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = VD.CODCARGOEMPRESA
                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
                WHERE VD.NUMVINCULACION = " + paramVinculacion + @" AND
                      VD.TIPOREG = 2 AND
                      C.CODCARGOTIPO IN (" + string.Join(", ", paramsCargoTipo) + ")";


                // True when any actual (TIPOREG 2) detail of the vinculación has a cargo whose
                // CODCARGOTIPO is in the list; one match for one code is enough.
                return (Convert.ToDecimal(Motor.LeerEscalar(dbCommand, 0).ToString()) == 1);
            }
        }
        /// <summary>
        ///Valida si la fecha de ingreso o de continuidad cumple con la fecha límite
        /// </summary>
        public bool ValidarFechaIngresoOContinuidad(decimal NumVinculacion, DateTime FechaLimite)
        {
            decimal existe;
            existe = new decimal();
            IDbCommand dbCommandBuscar;
            using (dbCommandBuscar = Motor.CrearCommand(cnBD))
            {
                // The three alternatives reduce to two cases: a CONTINUIDADFECHA before the limit
                // with any non-null ingreso date, or a FECHAINGRESOEMPRESA before the limit with
                // no continuity date. For example, an ingreso on or after the limit with a null
                // continuity date gives false. FECHALIMITE is one parameter reused through
                // NombreParam.
                dbCommandBuscar.CommandText = @"SELECT 1 FROM VINCULACION_TPP VD 
                    WHERE VD.NUMVINCULACION= " + Motor.CrearParam(dbCommandBuscar, "NUMVINCULACION", NumVinculacion) + @" 
                    AND (VD.FECHAINGRESOEMPRESA >= " + Motor.CrearParam(dbCommandBuscar, "FECHALIMITE", FechaLimite) + @" AND VD.CONTINUIDADFECHA < " + Motor.NombreParam("FECHALIMITE") + @"
                    OR (VD.FECHAINGRESOEMPRESA < " + Motor.NombreParam("FECHALIMITE") + @" AND VD.CONTINUIDADFECHA < " + Motor.NombreParam("FECHALIMITE") + @")
                    OR (VD.FECHAINGRESOEMPRESA < " + Motor.NombreParam("FECHALIMITE") + @" AND VD.CONTINUIDADFECHA IS NULL))";
            }
            existe = decimal.Parse(Motor.LeerEscalar(dbCommandBuscar, 0).ToString());
            return ((existe.Equals(0)) ? false : true);
        }


        public List<VinculacionDet_MPP> SeleccionarVinculacionDetLista(decimal numVinculacion)
        {

            using (PPContexto ctx = new PPContexto(Motor))
            {
                // ToList runs inside the using block, so the rows are read before the context is
                // disposed; an unknown number gives an empty list.
                return ctx.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion).ToList();
            }
        }

        public decimal DiasHabiles(DateTime FechaIni, DateTime FechaFin, int dCodCalendario)
        {
            // Starts from Fecha.DiferenciaDias and adjusts by the end date. It adds 1 when the end
            // falls on a 31st and, when the dates differ, subtracts 2 on February 28 or 1 on
            // February 29. For example, a difference of 20 ending on a 31st gives 21, and ending
            // on February 28 gives 18, in leap years too.
            decimal Dias = (decimal)Fecha.DiferenciaDias(FechaIni, FechaFin);

            if (FechaFin.Day == 31) Dias = Dias + 1;

            if (FechaIni != FechaFin)
            {
                if ((FechaFin.Day == 28) && (FechaFin.Month == 2)) Dias = Dias - 2;
                if ((FechaFin.Day == 29) && (FechaFin.Month == 2)) Dias = Dias - 1;
            }

            decimal Dias_festivos;
            using (UtilHGBD Util = new UtilHGBD(Motor))
                Dias_festivos = Util.DiasNoHabiles(dCodCalendario, FechaIni, FechaFin);
            return (Dias - Dias_festivos);
        }

        public bool ExisteGradoOcurrencia(string CodOcurrencia)
        {
            // CodOcurrencia goes through Motor.Sql.Numero. A missing row falls to the string.Empty
            // default and gives false, as does a blank Grado.
            string Grado = Motor.LeerEscalar(" Select Grado " +
             "FROM CargoDepOcurrencia_TEO WHERE codocurrencia = " + Motor.Sql.Numero(CodOcurrencia), string.Empty).ToString();
            if (Grado != string.Empty) return true;
            else return false;
        }

        public void CerrarVinculacionDetActual(decimal numvinculacion, decimal VinculacionDet)
        {
            using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
            {


                // Only moves the detail from TIPOREG 2 to 1; a row in any other state, or no
                // matching row, is left unchanged.
                dbCommand.CommandText = "update vinculaciondet_tpp " +
                                    "                                    set TIPOREG = 1 " +
                                    "                                    where numvinculacion= " + Motor.CrearParam(dbCommand, "NumVinculacion") + " And VINCULACIONDET = " + Motor.CrearParam(dbCommand, "VinculacionDet") + " And tiporeg = 2";

                Motor.ValorParam(dbCommand, "NumVinculacion", numvinculacion);
                Motor.ValorParam(dbCommand, "VinculacionDet", VinculacionDet);
                Motor.EjecutarNoQuery(dbCommand);
            }
        }


    }
}
