/*
 * Runs lookup and validation queries against the personnel and payroll tables for the PP module
 * through the inherited Motor engine. Most methods build one SQL statement, run it through
 * Motor.LeerEscalar, and turn the scalar into a boolean, a description string or a number.
 * Existence checks select the literal 1 and compare the result with the 0 default. Description
 * lookups return the text default when no row matches. A few methods read several rows with a data
 * reader to test date overlaps or to build quoted lists of payroll codes. Those lists are meant to
 * be passed to BorrarLiquidacion, BorrarLiquidacionBase, BorrarLiquidacionMensaje or
 * MarcarLiquidacionBase, which place them inside an SQL IN clause.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

using EVROLIN.HG;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;



namespace EvbeLio.PP.BD
{
    
    /// <summary>
    /// Groups validation and lookup queries that share one connection created from the Motor given
    /// at construction. Each public method is independent: it builds its SQL, executes it, and
    /// interprets the scalar or reader result. No state other than cnBD is kept between calls.
    /// </summary>
    public class ClasesGeneralesBD : BaseBD
    {

        //************METODOS CONSTRUCTOR************

        IDbConnection cnBD;

        /// <summary>
        /// Passes the engine to BaseBD first, so that the inherited Motor property is available
        /// when the shared connection is created on the next line.
        /// </summary>
        public ClasesGeneralesBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// Adds no resources of its own when disposing is true. All cleanup is delegated to
        /// BaseBD.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

            }
            base.Dispose(disposing);
        }

        //************METODOS FIN-CONSTRUCTOR************

        public string FechaIniFrecuencia_TCL(decimal CodFreceuncia)
        {
            // Reads the start date of a frequency. The code is concatenated as text because the
            // query is not parameterised.
            string sqlFecha = "";
            sqlFecha = " Select FechaIni from frecuencia_TCL where CodFrecuencia=" + CodFreceuncia.ToString();
            string FechaIni;
            // " " is the default handed to LeerEscalar. Only a result whose text is exactly empty
            // skips the date parse below.
            var result = Motor.LeerEscalar(sqlFecha,  " ");
            // A non-empty value is parsed as a date and reformatted with ToShortDateString, so any
            // time part is dropped and the output follows the current culture's short date format.
            if (result.ToString() != "") 
                FechaIni = DateTime.Parse(result.ToString()).ToShortDateString();
            else FechaIni = result.ToString();
            return FechaIni;
        }

        /// <summary>
        /// Returns the raw scalar without conversion. With DBNull.Value as the default, callers
        /// must test for DBNull before casting the value to DateTime.
        /// </summary>
        public object ObtenerFechaNacimiento(decimal CodEmpleado)
        {
            string sqlFecha = "";
            sqlFecha = " Select FechaNacimiento From Empleado_TPP Where CodEmpleado =" + CodEmpleado.ToString();
            object  FechaIni = Motor.LeerEscalar(sqlFecha, DBNull.Value);
            
            return FechaIni;
        }


        /// <summary>
        /// Mirror of FechaIniFrecuencia_TCL for the end date of the frequency, with the same
        /// empty-text and reformatting rules.
        /// </summary>
        public string FechaFinFrecuencia_TCL(decimal CodFreceuncia)
        {
            string sqlFecha = "";
            sqlFecha = " Select FechaFin from frecuencia_TCL where CodFrecuencia=" + CodFreceuncia.ToString();
            string FechaFin;
            var result = Motor.LeerEscalar(sqlFecha, " ");
            if (result.ToString() != "")
                FechaFin = DateTime.Parse(result.ToString()).ToShortDateString();
            else FechaFin = result.ToString();
            return FechaFin;
        }

        /// <summary>
        /// Builds "Nombres + ' ' + Apellidos" with the engine's concatenation operator, so the same
        /// text works on each supported provider. It returns the full name or "" when no employee
        /// matches.
        /// </summary>
        public string ValidaEmpleado(decimal CodEmpleado)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                string objEmpleado = "";
                // CrearParam both registers the value on the command and returns the placeholder
                // text that is spliced into the SQL.
                cmdTransaccionFactory.CommandText = "Select (Nombres " + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat() + "Apellidos) AS Empleado From Empleado_VIPP Where CodEmpleado=" + Motor.CrearParam(cmdTransaccionFactory, "CodEmpleado", CodEmpleado);
                // The result is cast directly to string, so this relies on the column being text
                // and on the "" default when there is no row.
                objEmpleado = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return objEmpleado;
            }
        }

        /// <summary>
        /// Returns the document type description for a code, or the "" default.
        /// </summary>
        public string ValidarTipoDocumento(decimal CodTipoDocumento)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                string objEmpleado = "";
                cmdTransaccionFactory.CommandText = "Select (TIPODOCUMENTO) From TIPODOCUMENTO_TPP Where CodTipoDocumento=" + Motor.CrearParam(cmdTransaccionFactory, "CodTipoDocumento", CodTipoDocumento);
                objEmpleado = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return objEmpleado;
            }
        }

        /// <summary>
        /// Counts employees sharing a document type and number. A count of 0 or 1 returns false. A
        /// count above 1 either throws or returns true, depending on validarError.
        /// </summary>
        public bool ValidarDoblesEmpleados(decimal CodTipoDocumento, string NumeroDocumento, bool validarError = true)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                bool flag = false;
                cmdTransaccionFactory.CommandText = "SELECT COUNT(*) FROM EMPLEADO_TPP WHERE CodTipoDocumento=" + Motor.CrearParam(cmdTransaccionFactory, "CodTipoDocumento", CodTipoDocumento) + " AND NumDocumento=" + Motor.CrearParam(cmdTransaccionFactory, "NumDocumento", NumeroDocumento);
                // Convert.ToDecimal accepts whatever numeric type the provider returns for
                // COUNT(*). The 0 default keeps the comparison valid when no scalar comes back.
                decimal cantidad = Convert.ToDecimal(Motor.LeerEscalar(cmdTransaccionFactory, 0));
                // For example, with cantidad = 2: if validarError is true the ApplicationException
                // is thrown, and otherwise flag becomes true. With cantidad = 1, neither branch
                // runs and the method returns false.
                if (cantidad > 1 && validarError)
                {
                    throw new ApplicationException("Hay más de un empleado con esos datos");
                }
                else if (cantidad > 1 && !validarError)
                {
                    flag = true;
                }
                return flag;
            }
        }

        /// <summary>
        /// Finds the employee code for a document type and number, and returns it as text. It
        /// returns "" when no row exists.
        /// </summary>
        public string ValidarEmpleadoPorNumeroDocumento(decimal CodTipoDocumento, string NumeroDocumento)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                decimal CodEmpleado = 0;
                cmdTransaccionFactory.CommandText = "SELECT (CODEMPLEADO) FROM EMPLEADO_TPP WHERE CodTipoDocumento=" + Motor.CrearParam(cmdTransaccionFactory, "CodTipoDocumento", CodTipoDocumento) + " AND NumDocumento=" + Motor.CrearParam(cmdTransaccionFactory, "NumDocumento", NumeroDocumento);
                // DBNull.Value is used as the default so that "no row" can be told apart from a
                // real code by the reference comparison below.
                var queryResult = Motor.LeerEscalar(cmdTransaccionFactory, DBNull.Value);
                if (queryResult == DBNull.Value)
                {
                    return "";
                }
                // If the query matched more than one employee, only the single scalar value chosen
                // by LeerEscalar is returned.
                CodEmpleado = Convert.ToDecimal(queryResult);
                return CodEmpleado.ToString();
            }
        }

        /// <summary>
        /// Same name-building approach as ValidaEmpleado, but over external users, using the first
        /// given name and the first surname.
        /// </summary>
        public string ValidaUsuarioExterno(decimal CodTipoDocumento, string NumeroDocumento)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                string objEmpleado = "";
                cmdTransaccionFactory.CommandText = "Select (NOMBRE1 " + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat() + "APELLIDO1) AS Usuario From USUARIOEXTERNO_TH Where CodTipoDocumento=" + Motor.CrearParam(cmdTransaccionFactory, "CodTipoDocumento", CodTipoDocumento) + " AND NumeroDocumento=" + Motor.CrearParam(cmdTransaccionFactory, "NumeroDocumento", NumeroDocumento);
                objEmpleado = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return objEmpleado;
            }
        }

        /// <summary>
        /// Returns true when another employment record of the employee overlaps the interval from
        /// FechaIni to FechaFin. A null FechaFin means open-ended and is sent as DateTime.MaxValue.
        /// </summary>
        public Boolean ExisteVinculacionFechasCruzadas(decimal CodEmpleado, DateTime FechaIni, DateTime? FechaFin, string sModo, string NumVinculacion = "")
        {
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    // Four OR branches cover every overlap shape. The existing start falls inside
                    // the new range, the existing end falls inside it, the new start falls inside
                    // the existing range, or the new end falls inside it. A null RETIROFECHA is
                    // treated as DateTime.MaxValue through SiNulo.
                    cmdTransaccionFactory.CommandText = @"
                    SELECT COUNT(1) CANTIDAD
                    FROM VINCULACION_TPP V
                    WHERE   V.CODEMPLEADO = " + Motor.CrearParam(cmdTransaccionFactory, "CODEMPLEADO", CodEmpleado) +
                        @" AND
                            (
                                V.FECHAINGRESOEMPRESA BETWEEN " + Motor.CrearParam(cmdTransaccionFactory, "FECHAINI", FechaIni) + " AND " + Motor.CrearParam(cmdTransaccionFactory, "FECHAFIN", FechaFin ?? DateTime.MaxValue) +
                        @" OR
                                " + Motor.Sql.SiNulo("V.RETIROFECHA", Motor.CrearParam(cmdTransaccionFactory, "FECHARETIRO", DateTime.MaxValue)) + " BETWEEN " + Motor.NombreParam("FECHAINI") + @" AND " + Motor.NombreParam("FECHAFIN") +
                        @" OR 
                                " + Motor.NombreParam("FECHAINI") + " BETWEEN V.FECHAINGRESOEMPRESA AND " + Motor.Sql.SiNulo("V.RETIROFECHA", Motor.NombreParam("FECHARETIRO")) +
                        @" OR
                                " + Motor.NombreParam("FECHAFIN") + " BETWEEN V.FECHAINGRESOEMPRESA AND " + Motor.Sql.SiNulo("V.RETIROFECHA", Motor.NombreParam("FECHARETIRO")) +
                        @"
                            )";

                    //Si es una actualización entonces se comprueba que no se encuentre el mismo registro en otra posición que no sea la seleccionada
                    if (!string.IsNullOrWhiteSpace(sModo) && sModo.Equals("U") && !string.IsNullOrWhiteSpace(NumVinculacion))
                        cmdTransaccionFactory.CommandText += @" AND V.NUMVINCULACION <> " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion);

                    // As an example, an existing record starting in year Y with no retirement
                    // date, and a new range starting in Y+1, matches the third branch. The count
                    // is then 1 and the method returns true.
                    return Convert.ToDecimal(Motor.LeerEscalar(cmdTransaccionFactory, 0)) > 0;
                }
            }
        }


        /// <summary>
        /// Returns the pension type description, or the "" default.
        /// </summary>
        public string ValidaTipoPension(decimal CodPensionTipo)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                string NombrePension = "";
                cmdTransaccionFactory.CommandText = "SELECT PensionTipo FROM PensionTipo_TH WHERE CodPensionTipo =" + Motor.CrearParam(cmdTransaccionFactory, "CodPensionTipo", CodPensionTipo);
                NombrePension = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return NombrePension;
            }
        }
        /// <summary>
        /// Looks up the output value of the alias table entry 'RUAFPORCENTAJE' for the given
        /// pension type. The text "0" is the default handed to LeerEscalar.
        /// </summary>
        public String AliasNumero(decimal CodPensionTipo)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'RUAFPORCENTAJE' AND CODENTRADA = " + Motor.CrearParam(cmdTransaccionFactory, "CodPensionTipo", CodPensionTipo);
                String NombrePension = (string)Motor.LeerEscalar(cmdTransaccionFactory, "0");
                return NombrePension;
            }
        }

        //************METODOS PROPIOS************

        public void ValidaFechaNacimiento(string FechaNacimiento)
        {
            // Throws unless the birth date falls between the two limits computed below. Both
            // limits are read from configuration entries 1037 and 129, with textual defaults "65"
            // and "18".
            DateTime FechaMaxima;
            DateTime FechaMinima;

            DateTime FechaNac = EVROLIN.HG.Comun.Fecha.ParseFecha(FechaNacimiento);
            // The lower limit is anchored to 1 January of the current year. For example, in year Y
            // with entry 1037 = 65, FechaMinima is 1 January of Y−65.
            FechaMinima = new DateTime(DateTime.Now.Year, 1, 1);
            FechaMinima = FechaMinima.AddYears(-int.Parse(Motor.LeerConfiguracion(1037, "65")));
            // The upper limit keeps today's month, day and time. With entry 129 = 18, anyone born
            // after today minus 18 years fails the minimum-age check.
            FechaMaxima = DateTime.Now.AddYears(-int.Parse(Motor.LeerConfiguracion(129, "18")));
            if (FechaMaxima == DateTime.Now)
                FechaMaxima = DateTime.Now.AddYears(-18);
            // A date equal to either limit passes, because both comparisons are strict.
            if (FechaNac > FechaMaxima)
                throw new ApplicationException("La Fecha de Nacimiento no corresponde con la edad mínima de Ingreso");
            if (FechaNac < FechaMinima)
                throw new ApplicationException("La Fecha de Nacimiento no corresponde a la edad Legal de Retiro Forzoso");
        }

        /// <summary>
        /// Returns the health entity name for a code, or "".
        /// </summary>
        public string ValidaEntidadSalud(decimal CodEntiedad)
        {
            string objEntidad="";
            using(IDbCommand cmdTransaccionFactory=Motor.CrearCommand(cnBD))
            {
            cmdTransaccionFactory.CommandText = "SELECT ENTIDADSALUD FROM ENTIDADSALUD_TSS WHERE CODENTIDADSALUD =" + Motor.CrearParam(cmdTransaccionFactory, "CODENTIDADSALUD", CodEntiedad);
            objEntidad = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objEntidad;
        }

        /// <summary>
        /// Checks that an employment start date is not older than the working span between the two
        /// configured ages. It returns false when FechaVinculacion is earlier than the limit.
        /// </summary>
        public bool ValidaFechaVinculacion(DateTime FechaVinculacion)
        {
            int Edad = int.Parse(Motor.LeerConfiguracion(129, "18"));
            // EdadMax is the difference of the two configuration values. With the defaults it is
            // 65 − 18 = 47 years.
            int EdadMax = int.Parse(Motor.LeerConfiguracion(1037, "65")) - Edad;
            DateTime FechaMaxima;
            DateTime dateTime = DateTime.Now;
            dateTime = dateTime.AddYears(-EdadMax);
            // The round trip through ToShortDateString and Fecha.ParseFecha strips the time of
            // day, so the limit is midnight of today minus EdadMax years.
            FechaMaxima = Fecha.ParseFecha(dateTime.ToShortDateString());
            if (FechaVinculacion < FechaMaxima)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check over Empleado_VIPP. "Select 1" yields 1 for a match, and the 0 default
        /// handed to LeerEscalar yields false when there is none. The other Validar… boolean
        /// methods below follow this same shape over their own tables.
        /// </summary>
        public bool ValidarEmpleado(decimal CodEmpleado)
        {
            string sqlVali = "Select 1 From Empleado_VIPP Where CodEmpleado=" + CodEmpleado.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Existence check for a scheme code, using the Select 1 / default 0 pattern.
        /// </summary>
        public bool ValidarEsquema(decimal CodEsquema)
        {
            string sqlVali = "Select 1 From Esquema_TCL Where CodEsquema=" + CodEsquema.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }



        /// <summary>
        /// Returns the Estado of the structure that the dependency belongs to, or "" when the
        /// dependency is unknown. The caller interprets the state value.
        /// </summary>
        public string ValidaEstructuraActiva(string sCodDependencia)
        {
            using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
            {
                cmdConsulta.CommandText = "select EST.Estado from Dependencia_TEO DEP, Estructura_TEO EST where DEP.CodEstructura=est.CodEstructura "
                                    + " and dep.coddependencia = " + Motor.CrearParam(cmdConsulta, "coddependencia", sCodDependencia);
                return Motor.LeerEscalar(cmdConsulta, "").ToString();
            }
        }
        /// <summary>
        /// Existence check for a company position. The code is quoted with Motor.Sql.Cadena because
        /// it is a string.
        /// </summary>
        public bool ValidarCargoEmpresa(string CodCargoEmpresa)
        {
            string sqlValiCargo = "Select 1 From CargoEmpresa_TPP Where CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa);
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlValiCargo, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// True only when the company position exists and its underlying CARGO_TPP row has ACTIVO =
        /// 'S'.
        /// </summary>
        public bool ValidarCargoEmpresaActivo(string CodCargoEmpresa)
        {
            string sqlValiCargo = "SELECT 1 FROM CARGO_TPP a INNER JOIN CARGOEMPRESA_TPP b ON(a.CODCARGO= b.codcargo) WHERE a.ACTIVO = 'S' AND b.CODCARGOEMPRESA = " + Motor.Sql.Cadena(CodCargoEmpresa);

            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlValiCargo, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// True when an incapacity absence of the binding covers FechaIni, that is, when FechaIni
        /// lies between the absence's FechaIni and FechaFin inclusive.
        /// </summary>
        public bool ExisteIncapacidad(decimal NumVinculacion, DateTime FechaIni)
        {
            string sqlExiste = "SELECT COUNT(*) FROM AusenciaIncapacidad_VIPP WHERE NumVinculacion = " + NumVinculacion.ToString() + " AND FechaIni <= " + Motor.Sql.Fecha(FechaIni) + " AND FechaFin >=" + Motor.Sql.Fecha(FechaIni);
            decimal Existe;
            // The default here is the string "0". decimal.Parse accepts it the same way as the
            // numeric default used elsewhere.
            Existe = decimal.Parse(Motor.LeerEscalar(sqlExiste, "0").ToString());
            if (Existe == 0)
                return false;
            else return true;
        }

        //Validar que no exista una fecha dentro de un rango de fechas de las novedades de la vinculación.
        public bool ExisteNovedadVinculacion(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, bool EsInsertar)
        {
            // This local connection hides the shared cnBD field and is disposed when the method
            // returns.
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    // Selects the binding number when any of its novelties, other than the type
                    // returned by CONFIGURACION_FRH(1025) and other than states N and A, overlaps
                    // the range. The overlap can be a start inside, an end inside, or the new
                    // range enclosing the novelty.
                    cmdTransaccionFactory.CommandText = @" SELECT 
                                            NV.NUMVINCULACION 
                                            FROM
                                            NOVVINCULACION_TPP NV
                                            WHERE
                                            1 = 1
                                            AND NV.NUMVINCULACION = " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion) + @"
                                            AND NV.CODVINCULACIONNOVEDAD != " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1025)
                                            AND NV.ESTADO NOT IN('N','A')
                                            AND((" + Motor.CrearParam(cmdTransaccionFactory, "FechaIni", FechaIni) + @" BETWEEN NV.FECHAINI AND NV.FECHAFIN) OR(" + Motor.CrearParam(cmdTransaccionFactory, "FechaFin", FechaFin) + @" BETWEEN NV.FECHAINI AND NV.FECHAFIN) OR(" + Motor.NombreParam("FechaIni") + @" < NV.FECHAINI AND " + Motor.NombreParam("FechaFin") + @" > NV.FECHAFIN)) ";
                    // When editing, novelties whose start or end equals the given dates are
                    // dropped, so that the edited row itself does not count. GROUP BY is added
                    // only in this branch.
                    if (!EsInsertar)
                    {
                        cmdTransaccionFactory.CommandText += @"AND (NV.FECHAINI != " + Motor.NombreParam("FechaIni") + " AND NV.FECHAFIN != " + Motor.NombreParam("FechaFin") + @") --LINEA PARA QUE NO VALIDE LA MISMA NOVVINCULACION
                                            GROUP BY NV.NUMVINCULACION ";
                    }
                    // A returned binding number means at least one overlap. The "" default means
                    // none, so any non-empty result gives true.
                    return !(Motor.LeerEscalar(cmdTransaccionFactory, "").Equals(string.Empty));
                }
            }
        }

        //Validar que no exista una fecha dentro de un rango de fechas de las novedades de la vinculación - incapacidad
        public bool ExisteNovedadIncapacidad2(decimal NumVinculacion, DateTime FechaIni)
        {
            // True when a non-annulled novelty of the binding contains FechaIni or starts on or
            // after it. This means a novelty later than the date also counts.
            decimal Existe;
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    cmdTransaccionFactory.CommandText = "SELECT COUNT(*) FROM NOVVINCULACION_TPP WHERE NumVinculacion = " + NumVinculacion.ToString() + " AND (" + Motor.Sql.Fecha(FechaIni) + " BETWEEN FechaIni AND FechaFin  OR " + Motor.Sql.Fecha(FechaIni) + " <= FEchaIni) AND ESTADO NOT IN ('A') ";
                    Existe = decimal.Parse(Motor.LeerEscalar(cmdTransaccionFactory, "0").ToString());
                }
            }
            if (Existe == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Counts distinct bindings on incapacity on Fecha that hold the given dependency and
        /// position on that date, in detail rows of TipoReg 1 or 2.
        /// </summary>
        public decimal VacantesTempxIncapacidad(string CodDependencia, string CodCargoEmpresa, string Fecha)
        {

            // The incapacity period is treated as inclusive. With NumeroDias = 3, it covers
            // FechaLiquidacion through FechaLiquidacion + 2.
            string sqlVacantes = "Select count(distinct NumVinculacion) from NovIncapacidad_TCL Nov Where  "
                                 + Motor.Sql.Fecha(Fecha) + " between FechaLiquidacion and FechaLiquidacion + (NumeroDias-1) "
                          + "  and Exists (select * from VinculacionDet_TPP Vd Where Vd.NumVinculacion=Nov.NumVinculacion and Vd.CodDependencia="
                                  + Motor.Sql.Cadena(CodDependencia) + " and Vd.CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa)
                                  + " and Vd.TipoReg in(1,2) and FechaIni <=" + Motor.Sql.Fecha(Fecha)
                                  + " and ( FechaFin >=" + Motor.Sql.Fecha(Fecha) + " or FechaFin is null))";
            decimal vacantes = decimal.Parse(Motor.LeerEscalar(sqlVacantes, 0).ToString());
            return vacantes;
        }

        /// <summary>
        /// Same count as VacantesTempxIncapacidad, but over taken vacations with TipoDisfrute 'T'
        /// whose FechaIni..FechaFin contains Fecha.
        /// </summary>
        public decimal VacantesTempxVacaciones(string CodDependencia, string CodCargoEmpresa, string Fecha)
        {

            string sqlVacantes = "Select count(distinct NumVinculacion) from VacacionesTomadasDet_TCL Vac Where  "
                                 + Motor.Sql.Fecha(Fecha) + " between FechaIni and FechaFin and TipoDisfrute='T' "
                                  + "  and Exists (select * from VinculacionDet_TPP Vd Where Vd.NumVinculacion=Vac.NumVinculacion and Vd.CodDependencia="
                                  + Motor.Sql.Cadena(CodDependencia) + " and Vd.CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa)
                                  + " and Vd.TipoReg in(1,2) and FechaIni <=" + Motor.Sql.Fecha(Fecha)
                                  + " and ( FechaFin >=" + Motor.Sql.Fecha(Fecha) + " or FechaFin is null))";
            decimal vacantes = decimal.Parse(Motor.LeerEscalar(sqlVacantes, 0).ToString());
            return vacantes;
        }


        /// <summary>
        /// Existence check for a hiring level code.
        /// </summary>
        public bool ValidarNivelContratacion(decimal CodNivelContratacion)
        {
            string sqlVali = "Select 1 From NivelContratacion_TPP Where CodNivelContratacion=" + CodNivelContratacion.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Existence check against FRECUENCIA_TCL. The parameter is a frequency code despite its
        /// name.
        /// </summary>
        public bool ValidarFrecuencia(decimal CodNivelContratacion)
        {
            string sqlVali = "Select 1 From FRECUENCIA_TCL Where CODFRECUENCIA = " + CodNivelContratacion.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Existence check for a work dedication code.
        /// </summary>
        public bool ValidarDedicacionLaboral(decimal CodDedicacionLaboral)
        {
            string sqlVali = "Select 1 From DedicacionLaboral_TPP Where CodDedicacionLaboral=" + CodDedicacionLaboral.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a cost centre of any state. ValidarCentroCostoActivo adds the ACTIVO
        /// = 'S' filter.
        /// </summary>
        public bool ValidarCentroCosto(string CodCentroCosto)
        {
            string sqlVali = "Select 1 From CentroCosto_TPP Where CodCentroCosto=" + Motor.Sql.Cadena(CodCentroCosto);
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// True only for a cost centre marked ACTIVO = 'S'.
        /// </summary>
        public bool ValidarCentroCostoActivo(string CodCentroCosto)
        {
            string sqlVali = "SELECT 1 FROM CENTROCOSTO_TPP WHERE ACTIVO='S' AND CODCENTROCOSTO = " + Motor.Sql.Cadena(CodCentroCosto);
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a shift code.
        /// </summary>
        public bool ValidarTurno(decimal CodTurno)
        {
            string sqlVali = "Select 1 From Turno_TPP Where CodTurno=" + CodTurno.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a labour situation code.
        /// </summary>
        public bool ValidarSituacionLaboral(decimal CodSituacionLaboral)
        {
            string sqlVali = "Select 1 From SituacionLaboral_TPP Where CodSituacionLaboral=" + CodSituacionLaboral.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Returns the description of a labour situation, or "". Despite the variable name, the
        /// value is text and not a count.
        /// </summary>
        public string ValidarCodSituacionLaboral(decimal CodSituacionLaboral)
        {
            string sqlVali = "Select SITUACIONLABORAL From SituacionLaboral_TPP Where CodSituacionLaboral = " + CodSituacionLaboral.ToString();
            string Cant;
            Cant = Motor.LeerEscalar(sqlVali,  "").ToString();
            return Cant;
        }


        /// <summary>
        /// Existence check for a risk group code.
        /// </summary>
        public bool ValidarGrupoRiesgo(decimal CodGrupoRiesgo)
        {
            string sqlVaali = "Select 1 From GrupoRiesgo_TPP Where CodGrupoRiesgo=" + CodGrupoRiesgo.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Existence check for a branch code.
        /// </summary>
        public bool ValidarSucursal(decimal CodSucursal)
        {
            string sqlVali = "Select 1 From Sucursal_TPP Where CodSucursal=" + CodSucursal.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Pure in-memory check that accepts only the exact, case-sensitive values "N" and "S".
        /// Null or any other text returns false.
        /// </summary>
        public bool ValidarManejaPuntos(string ManejaPuntos)
        {
            if (ManejaPuntos == "N" || ManejaPuntos == "S")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Existence check for a dependency. The code is quoted because it is a string.
        /// </summary>
        public bool ValidarDependencia(string CodDependencia)
        {
            string sqlVali = "Select 1 From Dependencia_TEO Where CodDependencia=" + Motor.Sql.Cadena(CodDependencia);
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a binding novelty code.
        /// </summary>
        public bool ValidarVinculacionNovedad(decimal CodVinculacionNovedad)
        {
            string sqlVaali = "Select 1 From VinculacionNovedad_TPP Where CodVinculacionNovedad=" + CodVinculacionNovedad.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar( sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a binding type code.
        /// </summary>
        public bool ValidarVinculacionTipo(decimal CodVinculacionTipo)
        {
            string sqlVaali = "Select 1 From VinculacionTipo_TPP Where CodVinculacionTipo=" + CodVinculacionTipo.ToString();

            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(  sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for an area code.
        /// </summary>
        public bool ValidarArea(decimal CodArea)
        {
            string sqlVaali = "Select 1 From Area_TPP Where CodArea=" + CodArea.ToString();

            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(  sqlVaali,0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a city code.
        /// </summary>
        public bool ValidarCiudad(decimal CodCiudad)
        {
            string sqlVaali = "Select 1 From Ciudad_TH Where CodCiudad=" + CodCiudad.ToString();

            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a grade. The code is a quoted string.
        /// </summary>
        public bool ValidarGrado(string CodGrado)
        {
            string sqlVaali = "Select 1 From Grado_TPP Where CodGrado=" + Motor.Sql.Cadena(CodGrado);
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar( sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for an education area code.
        /// </summary>
        public bool ValidarAreaEducativa(decimal CodAreaEducativa)
        {
            string sqlVaali = "Select 1 From AreaEducativa_TPP Where CodAreaEducativa=" + CodAreaEducativa.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check for a technical education area code.
        /// </summary>
        public bool ValidarAreaEducativaTecnica(decimal CodAreaEducativaTecnica)
        {
            string sqlVaali = "Select 1 From AreaEducativaTecnica_TPP Where CodAreaEducativaTecnica=" + CodAreaEducativaTecnica.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Existence check for an education level code.
        /// </summary>
        public bool ValidarNivelEducacion(decimal CodNivelEducacion)
        {
            string sqlVaali = "Select 1 From NivelEducacion_TPP Where CodNivelEducacion=" + CodNivelEducacion.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Existence check for a teaching level code.
        /// </summary>
        public bool ValidarNivelDicta(decimal CodNivelDicta)
        {
            string sqlVaali = "Select 1 From NivelDicta_TPP Where CodNivelDicta=" + CodNivelDicta.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// True when a detail row exists for the binding, novelty code and start date. The Origen
        /// filter is applied only when Origen has a value.
        /// </summary>
        public bool ExisteRegistroVinculacionDet(decimal NumVinculacion, DateTime FechaIni, decimal CodVinculacionNovedad, decimal? Origen)
        {
            // The 1 = 1 seed lets the optional Origen clause start with " and " whether or not it
            // is included.
            string sqlVali = 
                " Select 1 From VinculacionDet_TPP Where 1 = 1 " +
                (Origen != null ? 
                " and Origen = " + Origen.ToString() : string.Empty) + 
                " and NumVinculacion=" + NumVinculacion.ToString() + 
                " and CodVinculacionNovedad=" + CodVinculacionNovedad.ToString() +
                " and FechaIni=" + Motor.Sql.Fecha(FechaIni.ToShortDateString());

            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar( sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Existence check over the Vinculacion_VIPP view.
        /// </summary>
        public bool ValidarVinculacion(decimal NumVinculacion)
        {
            string sqlVali = "Select 1 From Vinculacion_VIPP Where NumVinculacion=" + NumVinculacion.ToString();
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the detail number of the binding's TipoReg = 2 row, or 0 when there is none.
        /// </summary>
        public decimal VinculacionDetActual(decimal NumVinculacion)
        {
            string sqlVali = "Select VinculacionDet From VinculacionDet_TPP Where NumVinculacion=" + NumVinculacion.ToString() + " and TipoReg=2";
            decimal VinculacionDet;
            VinculacionDet = decimal.Parse(Motor.LeerEscalar( sqlVali, "0").ToString());
            return VinculacionDet;
        }

        /// <summary>
        /// True when a base liquidation exists for the binding in a process whose state equals
        /// Estado, or differs from it when signo is Diferente. Only process code 1 counts.
        /// </summary>
        public bool ExisteRegLiquidacionEstado(decimal NumVinculacion, string Estado, EnumSigno signo)
        {
            string sqlVali, sqlSigno;
            // Any EnumSigno value other than Diferente produces an equality test.
            if (signo == EnumSigno.Diferente)
                sqlSigno = " <> ";
            else sqlSigno = " = ";

            sqlVali = "Select 1 From LiquidacionBase_TCL Lb ,ProcesoLiquidacion_TCL Pl,ProcesoLiquidacionDet_TCL Pld Where Numvinculacion=" + NumVinculacion.ToString() + " and Pl.Estado" + sqlSigno + Motor.Sql.Cadena(Estado) + " and Pl.Estado=Lb.Estado and Lb.CodNomina=Pl.CodNomina and Pld.CodNomina=Pl.CodNomina and Pld.CodProceso=1";
            int Cant;
            Cant = int.Parse(Motor.LeerEscalar(sqlVali, 0).ToString());
            if (Cant > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True when a liquidation row for the given binding and detail sits in a process with
        /// state 'P'.
        /// </summary>
        public bool ExisteRegLiquidacionProceso(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sqlVali = "Select 1 From Liquidacion_TCL L ,ProcesoLiquidacion_TCL Pl Where L.Numvinculacion=" + NumVinculacion.ToString() + " and L.VinculacionDet=" + VinculacionDet.ToString() +  " and Pl.Estado='P' and Pl.Estado=L.Estado and L.CodNomina=Pl.CodNomina";
            int Cant;
            Cant = int.Parse(Motor.LeerEscalar( sqlVali, 0).ToString());
            if (Cant > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the latest end date of the binding's taken vacations with TipoDisfrute 'T', as a
        /// raw object. DBNull.Value is passed as the fallback.
        /// </summary>
        public object ObtenerMaxFechaVacaionesTomadas(decimal NumVinculacion)
        {
            string sqlVali;
            object FechaTomada=DBNull.Value;

            sqlVali = " Select Max(FechaFin) from VacacionesTomadasDet_TCL where Numvinculacion=" + NumVinculacion.ToString() + " and TipoDisfrute='T'";
            FechaTomada = Motor.LeerEscalar(sqlVali, DBNull.Value);
            return FechaTomada;
        }


        /// <summary>
        /// Returns the earliest company entry date among the employee's bindings with state code 1,
        /// as a raw object. DBNull.Value is passed as the fallback.
        /// </summary>
        public object ObtenerMinFechaIngresoEmpresaVinculacion(decimal CodEmpleado)
        {
            string sqlVali;
            object FechaIngresoEmpresa = DBNull.Value;

            sqlVali = " Select Min(FechaIngresoEmpresa) from Vinculacion_TPP where CodEmpleado=" + CodEmpleado.ToString() + " and CodVinculacionEstado=1";
            FechaIngresoEmpresa = Motor.LeerEscalar(sqlVali, DBNull.Value);
            return FechaIngresoEmpresa;
        }

        /// <summary>
        /// True when the binding has a novelty of the configured vacation type and situation
        /// (CONFIGURACION_FRH 1025 and 1026) from origin 4 or 14, not in states N or V, that
        /// overlaps the occurrence range.
        /// </summary>
        public bool EsFechaEnVacacionesOcurrencia(decimal NumVinculacion, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    // The Owner prefix qualifies the database function name, so that
                    // CONFIGURACION_FRH is resolved in the schema the engine uses.
                    cmdTransaccionFactory.CommandText = @" SELECT 
                                            NV.NUMVINCULACION 
                                            FROM
                                            NOVVINCULACION_TPP NV
                                            WHERE
                                            1 = 1
                                            AND NV.NUMVINCULACION = " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion) + @"
                                            AND NV.CODVINCULACIONNOVEDAD = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1025)
                                            AND NV.CODSITUACIONLABORAL = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1026)
                                            AND NV.ESTADO NOT IN('N')
                                            AND NV.ORIGEN in (4, 14) 
                                            AND NV.ESTADO NOT IN('V')
                                            AND((" + Motor.CrearParam(cmdTransaccionFactory, "FechaIni", FechaIniOcurrencia) + @" BETWEEN NV.FECHAINI AND NV.FECHAFIN) OR(" + Motor.CrearParam(cmdTransaccionFactory, "FechaFin", FechaFinOcurrencia) + @" BETWEEN NV.FECHAINI AND NV.FECHAFIN) OR(" + Motor.NombreParam("FechaIni") + @" < NV.FECHAINI AND " + Motor.NombreParam("FechaFin") + @" > NV.FECHAFIN))                    
                                            GROUP BY NV.NUMVINCULACION ";
                    // Any non-empty binding number means an overlap was found.
                    return !(Motor.LeerEscalar(cmdTransaccionFactory, "").Equals(string.Empty));
                }
            }
        }

        //Metodo que Indica si la fecha Ini es una fecha que se encuentra una tabla NOVVINCULACION Fechaini debe ser menor o igual y la fechafin puede ser nula o sea mayor
        //insertada en vacaciones tomadas por el usuario
        public bool EsFechaEnVacaciones(decimal NumVinculacion, DateTime FechaIni, object FechaFin)
        {
            // This local connection hides the shared cnBD field and lives only for this call.
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    cmdTransaccionFactory.CommandText = @" SELECT 
                                            NV.NUMVINCULACION 
                                            FROM
                                            NOVVINCULACION_TPP NV
                                            WHERE
                                            1 = 1
                                            AND NV.NUMVINCULACION = " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion) + @"
                                            AND NV.CODVINCULACIONNOVEDAD = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1025)
                                            AND NV.CODSITUACIONLABORAL = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1026)
                                            AND NV.ESTADO NOT IN('N')
                                            AND NV.ORIGEN = 4";
                    // With a DateTime FechaFin, the three-way overlap test is used. With DBNull or
                    // any other type, only "FechaIni falls inside a novelty" is checked.
                    if (FechaFin != DBNull.Value && FechaFin.GetType() == (typeof(DateTime)))
                    {
                        // The FechaIni and FechaFin parameters are created once here and
                        // referenced again by name through NombreParam in the third condition.
                        cmdTransaccionFactory.CommandText += @" AND((" + Motor.CrearParam(cmdTransaccionFactory, "FechaIni", FechaIni) + @" BETWEEN NV.FECHAINI AND NV.FECHAFIN) OR(" + Motor.CrearParam(cmdTransaccionFactory, "FechaFin", (DateTime)FechaFin) + @" BETWEEN NV.FECHAINI AND NV.FECHAFIN) OR(" + Motor.NombreParam("FechaIni") + @" < NV.FECHAINI AND " + Motor.NombreParam("FechaFin") + @" > NV.FECHAFIN))";
                    }
                    else
                        cmdTransaccionFactory.CommandText += @" AND(" + Motor.CrearParam(cmdTransaccionFactory, "FechaIni", FechaIni) + @" BETWEEN NV.FECHAINI AND NV.FECHAFIN)";
                    // GROUP BY is always appended, so the scalar is one binding number or the ""
                    // default.
                    cmdTransaccionFactory.CommandText += @" GROUP BY NV.NUMVINCULACION ";

                    return !(Motor.LeerEscalar(cmdTransaccionFactory, "").Equals(string.Empty));
                }
            }
        }


        //Metodo que entrega true si existe una novedad de situacion laboral que cruza con las fechas de entrada
        public bool ExisteNovSituacionLaboralQueCruza(decimal NumVinculacion, DateTime FechaIni, object FechaFin)
        {
            // Scans the binding's detail rows whose situation is in the list from configuration
            // entry 2011, newest first, and stops at the first one that overlaps
            // FechaIni..FechaFin.
            bool existe = false;
            // The configuration text is inserted verbatim inside IN ( ), so it must be a
            // comma-separated list of codes. With the default "0", only situation 0 matches.
            string sit = Motor.LeerConfiguracion(  2011, "0").ToString();
                
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    // Opened explicitly because ExecuteReader is called directly on the command
                    // rather than through Motor.
                    cnBD.Open();
                    cmdTransaccionFactory.CommandText = " Select FechaIni, FechaFin from VinculacionDet_tpp WHERE Numvinculacion= " + NumVinculacion.ToString() + " AND  codsituacionlaboral in ( " + sit + ") And FechaIni is not null " +
                                       " And TipoReg Not In (4) And Origen Not In (6) " +
                                       " Order By FechaIni desc ";
                    // TipoReg 4 and Origen 6 rows are left out. Ordering by FechaIni descending
                    // means the most recent periods are tested first.
                    using (IDataReader dttLeer = cmdTransaccionFactory.ExecuteReader())
                    {
                        // The && !existe guard ends the loop once a match is found, without
                        // reading the remaining rows.
                        while (dttLeer.Read() && !existe)
                        {
                            DateTime FechaIni1 = dttLeer.GetDateTime(0);
                            object FechaFin1 = dttLeer.GetValue(1);
                            // For a closed row period [FechaIni1, FechaFin2], three cases count:
                            // the new range ends inside it, the new range starts inside it, or the
                            // new range encloses it. FechaFin is unboxed to DateTime when these
                            // comparisons reach it.
                            if (FechaFin1 != DBNull.Value)
                            {
                                DateTime FechaFin2 = dttLeer.GetDateTime(1);

                                // For example, take a row period from day 10 to day 20, and a new
                                // range from day 5 to day 15. It matches here, because 5 ≤ 10, 15
                                // ≥ 10 and 15 ≤ 20.
                                if (FechaIni <= FechaIni1 && (DateTime)FechaFin >= FechaIni1 && (DateTime)FechaFin <= FechaFin2)
                                        existe = true;

                                if (FechaIni >= FechaIni1 && FechaIni <= FechaFin2)
                                        existe = true;

                                if (FechaIni <= FechaIni1 && ((DateTime)FechaFin) >= FechaFin2)
                                    existe = true;
                            }
                            else
                            {
                                // For an open-ended row, any new range that reaches FechaIni1, or
                                // that starts on or after it, overlaps.
                                if (FechaIni <= FechaIni1 && ((DateTime)FechaFin) >= FechaIni1)
                                    existe = true;

                                if (FechaIni >= FechaIni1)
                                    existe = true;
                            }
                        }
                        return existe;
                    }
                }
            }
        }



        //Metodo que entrega true si existe una novedad de situacion laboral que cruza con las fechas de entrada
        public bool ExisteNovSituacionLaboralRegistroActualQueCruza(decimal NumVinculacion, DateTime FechaIni, object FechaFin)
        {
            // Same overlap rules as ExisteNovSituacionLaboralQueCruza, applied only to the first
            // TipoReg = 2 detail row of the listed situations. It returns as soon as one case
            // matches.
            string sql;
            string sit = Motor.LeerConfiguracion(2011,"0").ToString();
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                // Opened explicitly because the reader is obtained straight from the command.
                cnBD.Open();
                sql = " Select FechaIni, FechaFin from VinculacionDet_tpp WHERE Numvinculacion= " + NumVinculacion.ToString() + " AND  codsituacionlaboral in ( " + sit + ") And TipoReg = 2 And FechaIni is not null " ;
                cmdTransaccionFactory.CommandText=sql;
                using (IDataReader dttLeer = cmdTransaccionFactory.ExecuteReader())
                {
                    if (dttLeer.Read())
                    {
                        DateTime FechaIni1 = dttLeer.GetDateTime(0);
                        object FechaFin1 = dttLeer.GetValue(1);
                        if (FechaFin1 != DBNull.Value)
                        {
                            DateTime FechaFin2 = dttLeer.GetDateTime(1);
                            if (FechaIni <= FechaIni1 && (DateTime)FechaFin >= FechaIni1 && (DateTime)FechaFin <= FechaFin2)
                                return true;

                            if (FechaIni >= FechaIni1 && FechaIni <= FechaFin2)
                                return true;

                            if (FechaIni <= FechaIni1 && ((DateTime)FechaFin) >= FechaFin2)
                                return true;
                         }
                        else
                        {
                            if (FechaIni <= FechaIni1 && ((DateTime)FechaFin) >= FechaIni1)
                                return true;

                            if (FechaIni >= FechaIni1)
                                return true;
                        }
                    }
                }
                }
            }
            // Reached when no row exists or no overlap case matched.
            return false;
        }

        //Metodo que entrega true si existe Causa de retiro y está paga (aprobada por parte de la nomina), debe entregar resultado true
        public bool ExisteCausaRetiro(decimal NumVinculacion, DateTime Fecha)
        {
            // Returns true when the binding has a nonzero retirement cause and Fecha lies between
            // FechaIngresoNomina and RetiroFecha inclusive.
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    cmdTransaccionFactory.CommandText = " Select 'true' from Vinculacion_Tpp WHERE Numvinculacion= " + NumVinculacion.ToString() +
                                           " AND " + Motor.Sql.Fecha(Fecha) + " BETWEEN FechaIngresoNomina AND RetiroFecha " +
                                           " AND  CodCausaRetiro <> 0";
                    // The query selects the literal 'true', and the default is "false", so
                    // bool.Parse always receives one of those two texts.
                    return bool.Parse(Motor.LeerEscalar(cmdTransaccionFactory, "false").ToString());
                }
            }
        }
        //Metodo que entrega true si existe Causa de retiro y está pagada (aprobada por parte de la nomina), debe entregar resultado true
        public bool ExisteCausaRetiro2(decimal NumVinculacion, DateTime Fecha)
        {
            // Variant that requires RetiroConfirmado = 'S' and Fecha on or after both the payroll
            // entry date and the retirement date, instead of a range test.
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    cmdTransaccionFactory.CommandText = " Select 'true' from Vinculacion_Tpp WHERE Numvinculacion= " + NumVinculacion.ToString() +
                                           " AND " + Motor.Sql.Fecha(Fecha) + " >= FechaIngresoNomina  AND " + Motor.Sql.Fecha(Fecha) + " >= RetiroFecha " +
                                           " AND  CodCausaRetiro <> 0  and RetiroConfirmado = 'S' ";
                    return bool.Parse(Motor.LeerEscalar(cmdTransaccionFactory,  "false").ToString());
                }
            }
        }


         //Método para obtener el código de la frecuencia que se almacenó en VinculacionDet
        public decimal ObtenerCodFrecuencia(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Returns the frequency stored on one detail row, or 0 when that row does not exist.
            string sqlCodFrecuencia;

            sqlCodFrecuencia = " Select CodFrecuencia from VinculacionDet_TPP where Numvinculacion=" + NumVinculacion.ToString() + " and VinculacionDet=" + VinculacionDet.ToString();
            decimal CodFrecuencia = decimal.Parse(Motor.LeerEscalar(sqlCodFrecuencia, 0).ToString());
            return CodFrecuencia;
        }

        //METODO PARA OBTENER EL ORIGEN DE LA VINCULACION
        public decimal ObtenerOrigenVinculacion(decimal NumVinculacion)
        {
            // Returns the Origen column of the binding, or 0 when the binding does not exist.
            string queryOrigen;
            queryOrigen = " Select Origen from Vinculacion_TPP where Numvinculacion=" + NumVinculacion.ToString();
            decimal origen = decimal.Parse(Motor.LeerEscalar(queryOrigen, 0).ToString());
            return origen;        
        }

        /// <summary>
        /// Reads the approved occurrence count of a position in a dependency that is valid on
        /// Fecha. It throws when no allocation row covers that date.
        /// </summary>
        public decimal NumeroCargosAprobados(string CodDependencia, string CodCargoEmpresa, string Fecha)
        {
            string sqlNumAprob = " Select  OcurrenciaCargo  from CargoDependencia_TEO where CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa.ToString()) +
  " and CodDependencia=" + Motor.Sql.Cadena(CodDependencia.ToString()) + " and FechaIni <=" + Motor.Sql.Fecha(Fecha) +
    " and ( FechaFin >=" + Motor.Sql.Fecha(Fecha) + " or FechaFin is null)"; 
            string aprobada = Motor.LeerEscalar(sqlNumAprob, "").ToString(); ;
            // The "" default marks a missing allocation. Any other text must parse as a decimal,
            // or decimal.Parse throws.
            if (aprobada == "")
                throw new Exception("Revisar. No existe Planta Asignada para Dependencia " + CodDependencia + " y CargoEmpresa " + CodCargoEmpresa);
            return decimal.Parse(aprobada);
        }

        /// <summary>
        /// Counts detail rows of the position and dependency valid on Fecha, excluding the given
        /// binding, so that a binding being edited does not count against its own slot.
        /// </summary>
        public decimal NumeroCargosAsignados(string CodDependencia, string CodCargoEmpresa, string Fecha, decimal NumVinculacion) // pero sin incluir
        {

            string sqlCargos = " Select Count(*) from VinculacionDet_TPP where CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa.ToString()) +
              " and CodDependencia=" + Motor.Sql.Cadena(CodDependencia.ToString()) +
                " and NumVinculacion not in(" + NumVinculacion.ToString() + ") and FechaIni <=" + Motor.Sql.Fecha(Fecha) +
              " and ( FechaFin >=" + Motor.Sql.Fecha(Fecha) + " or FechaFin is null)"; 
            decimal Numero = decimal.Parse(Motor.LeerEscalar(sqlCargos, 0).ToString());

            return Numero;

        }


        //Metodo que entrega el numero de cargos o registros que se encuentran en vinculacion det, pero que el cargoempresa pertenezca
        //al TipoReferencia de la situacion (pobladoereferencial.
        public decimal NumCargosxTipoReferencia(string CodDependencia, string CodCargoEmpresa, string Fecha, int NumBitAnd)
        {

            // Counts distinct bindings in the position whose labour situation type has every bit
            // of NumBitAnd set. For example, with NumBitAnd = 6, a type of 7 counts (7 & 6 = 6)
            // and a type of 4 does not (4 & 6 = 4).
            string sqlCargos = " Select Count(Distinct NumVinculacion) from VinculacionDet_TPP Vd Where Vd.CodDependencia=" + Motor.Sql.Cadena(CodDependencia) +
    " and Vd.CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa) +
    " and Vd.TipoReg in(1,2) and Exists(Select * From SituacionLaboral_TPP Sl Where Vd.CodSituacionLaboral=Sl.CodSituacionLaboral and " + Motor.Sql.BitAnd("Sl.TipoSituacionLaboral", NumBitAnd) + "= " + NumBitAnd.ToString() + ") and FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and ( FechaFin >=" + Motor.Sql.Fecha(Fecha) + " or FechaFin is null)";
            
            decimal Numero = decimal.Parse(Motor.LeerEscalar(sqlCargos, 0).ToString());

            return Numero;

        }



        /// <summary>
        /// Counts distinct incapacitated bindings on Fecha whose concept belongs to collection
        /// 'VACTEMPIN'. The end of each period is looked up as FechaIni + NumeroDias from the same
        /// row, matched by binding and sequence.
        /// </summary>
        public decimal NumeroCargosTemporalesxIncapacidad(string CodDependencia, string CodCargoEmpresa, string Fecha)
        {

            string sqlCargos = " Select  Count(Distinct NumVinculacion) from NovIncapacidad_TCL N Where Exists(Select * from Coleccion_TH C,ColeccionConcepto_TCL  CC" +
                           " Where C.CodColeccion ='VACTEMPIN' and C.CodColeccion=CC.CodColeccion and N.CodConcepto=CC.CodConcepto) and FechaIni<=" + Motor.Sql.Fecha(Fecha) + " and" + Motor.Sql.Fecha(Fecha) + " <=(Select FechaIni+NumeroDias from  NovIncapacidad_TCL N2 where N2.NumVinculacion=N.NumVinculacion and N2.Secuencia=N.Secuencia)";
            decimal Numero = decimal.Parse(Motor.LeerEscalar(sqlCargos, 0).ToString());
            return Numero;

        }
        //Método para obtener las códigos de nomina para el numvinculacion dado teniendo un estado dado en la tabla LiquidacionBase_TCL.
        public string ObtenerInCodNominas(decimal NumVinculacion, string Estado, EnumSigno signo)
        {
            // Returns the payroll codes as a comma-separated list of quoted values, ready for an
            // IN clause. For example, for rows A, B and C it returns 'A','B','C'. When there are
            // no rows it returns "".
            string sqlIn, sqlSigno;
            string CodNominas = "";
            int Cuantos;
            int Conteo=0;

            if (signo == EnumSigno.Diferente)
                sqlSigno = " <> ";
            else sqlSigno = " = ";
            // The row count is read first, so the loop can tell which row is last and leave off
            // its trailing comma. Both queries use the same WHERE clause.
            sqlIn = "Select count(*) From LiquidacionBase_TCL Lb ,ProcesoLiquidacion_TCL Pl,ProcesoLiquidacionDet_TCL Pld Where Numvinculacion=" + NumVinculacion.ToString() + " and Pl.Estado" + sqlSigno + Motor.Sql.Cadena(Estado) + " and Pl.Estado=Lb.Estado and Lb.CodNomina=Pl.CodNomina and Pld.CodNomina=Pl.CodNomina and Pld.CodProceso=1";
            Cuantos = int.Parse(Motor.LeerEscalar(sqlIn, 0).ToString());
            IDbCommand cmdTransaccionFactory;
            IDataReader dataEmpleadoReader;
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                // This command is created without a connection, so the connection is assigned
                // explicitly below before executing.
                using (cmdTransaccionFactory = Motor.CrearCommand())
                {
                    cmdTransaccionFactory.CommandText = "Select Pl.CodNomina From LiquidacionBase_TCL Lb ,ProcesoLiquidacion_TCL Pl,ProcesoLiquidacionDet_TCL Pld Where Numvinculacion=" + NumVinculacion.ToString() + " and Pl.Estado" + sqlSigno + Motor.Sql.Cadena(Estado) + " and Pl.Estado=Lb.Estado and Lb.CodNomina=Pl.CodNomina and Pld.CodNomina=Pl.CodNomina and Pld.CodProceso=1";
                    cmdTransaccionFactory.Connection = cnBD;

                    using (dataEmpleadoReader = cmdTransaccionFactory.ExecuteReader())
                    {
                        Conteo = 0;
                        CodNominas = "";
                        while (dataEmpleadoReader.Read())
                        {
                            Conteo++;
                            // For example, with Cuantos = 3, rows 1 and 2 get a trailing comma and
                            // row 3 does not.
                            if (Conteo < Cuantos)
                                CodNominas += "'" + dataEmpleadoReader["CodNomina"].ToString() + "'" + ",";
                            else
                                CodNominas += "'" + dataEmpleadoReader["CodNomina"].ToString() + "'";

                        }
                    }
                }
            }
            return CodNominas;
        }


        // Método para obtener las códigos de nomina para el numvinculacion dado teniendo un estado dado en la tabla LiquidacionBase_TCL.
        public string ObtenerInCodNominasProceso(decimal NumVinculacion, string Estado, EnumSigno signo)
        {
            // Same computation and output format as ObtenerInCodNominas, with an identical count
            // query and list query.
            string sqlIn, sqlSigno;
            string CodNominas = "";
            int Cuantos;
            int Conteo = 0;
                    if (signo == EnumSigno.Diferente)
                    sqlSigno = " <> ";
                else sqlSigno = " = ";
                    sqlIn = "Select count(*) From LiquidacionBase_TCL Lb ,ProcesoLiquidacion_TCL Pl,ProcesoLiquidacionDet_TCL Pld Where Numvinculacion=" + NumVinculacion.ToString() + " and Pl.Estado" + sqlSigno + Motor.Sql.Cadena(Estado) + " and Pl.Estado=Lb.Estado and Lb.CodNomina=Pl.CodNomina and Pld.CodNomina=Pl.CodNomina and Pld.CodProceso=1";
                    Cuantos = int.Parse(Motor.LeerEscalar(  sqlIn, 0).ToString());
            IDbCommand cmdTransaccionFactory;
            IDataReader dataEmpleadoReader;
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (cmdTransaccionFactory=Motor.CrearCommand())
                {
                    cmdTransaccionFactory.CommandText = "Select Pl.CodNomina From LiquidacionBase_TCL Lb ,ProcesoLiquidacion_TCL Pl,ProcesoLiquidacionDet_TCL Pld Where Numvinculacion=" + NumVinculacion.ToString() + " and Pl.Estado" + sqlSigno + Motor.Sql.Cadena(Estado) + " and Pl.Estado=Lb.Estado and Lb.CodNomina=Pl.CodNomina and Pld.CodNomina=Pl.CodNomina and Pld.CodProceso=1";
                    cmdTransaccionFactory.Connection = cnBD;

                    using (dataEmpleadoReader = cmdTransaccionFactory.ExecuteReader())
                    {
                        Conteo = 0;
                        CodNominas = "";
                        while (dataEmpleadoReader.Read())
                        {
                            Conteo++;
                            if (Conteo < Cuantos)
                                CodNominas += "'" + dataEmpleadoReader["CodNomina"].ToString() + "'" + ",";
                            else
                                CodNominas += "'" + dataEmpleadoReader["CodNomina"].ToString() + "'";

                        }
                    }
                }
            }
            return CodNominas;
        }


        //Método para obtener las códigos de proceso para el numvinculacion dado teniendo vinculacion detalle y estado P  
        //en la tabla Liquidacion_TCL.
        public string ObtenerCodNominasProceso(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Builds the quoted, comma-separated list of distinct payroll codes that have
            // liquidations in state 'P' for one binding detail.
            string sqlIn;
            string CodNominas = "";
            int Cuantos;
            int Conteo = 0;
            // DISTINCT is used in both the count and the list, so that Cuantos equals the number
            // of rows the reader returns.
            sqlIn = "Select count(Distinct L.CodNomina) From Liquidacion_TCL L ,ProcesoLiquidacion_TCL Pl Where Numvinculacion=" + NumVinculacion.ToString() + " and L.Estado='P' and L.Estado=Pl.Estado and L.CodNomina=Pl.CodNomina and L.VinculacionDet=" + VinculacionDet.ToString();
            Cuantos = int.Parse(Motor.LeerEscalar(  sqlIn, 0).ToString());
            IDbCommand cmdTransaccionFactory;
            IDataReader dataEmpleadoReader;
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (cmdTransaccionFactory = Motor.CrearCommand())
                {
                    cmdTransaccionFactory.CommandText = "Select Distinct L.CodNomina From Liquidacion_TCL L ,ProcesoLiquidacion_TCL Pl Where Numvinculacion=" + NumVinculacion.ToString() + " and L.Estado='P' and L.Estado=Pl.Estado and L.CodNomina=Pl.CodNomina and L.VinculacionDet=" + VinculacionDet.ToString();
                    cmdTransaccionFactory.Connection = cnBD;

                    using (dataEmpleadoReader = cmdTransaccionFactory.ExecuteReader())
                    {
                        Conteo = 0;
                        CodNominas = "";
                        while (dataEmpleadoReader.Read())
                        {
                            Conteo++;
                            if (Conteo < Cuantos)
                                CodNominas += "'" + dataEmpleadoReader["CodNomina"].ToString() + "'" + ",";
                            else
                                CodNominas += "'" + dataEmpleadoReader["CodNomina"].ToString() + "'";

                        }
                    }
                }
            }
            return CodNominas;
        }


        /// <summary>
        /// Returns the novelty type of a binding novelty as an int, or 0 when the novelty is
        /// unknown.
        /// </summary>
        public int ObtenerNovedadTipo(decimal CodVinculacionNovedad)
        {
            string sqlVaali = "Select VinculacionNovedadTipo from VinculacionNovedad_TPP where CodVinculacionNovedad=" + CodVinculacionNovedad.ToString();
            int CodVinculacionNovedadTipo;
            CodVinculacionNovedadTipo = int.Parse(Motor.LeerEscalar( sqlVaali, "0").ToString());
            return CodVinculacionNovedadTipo;
        }

        /// <summary>
        /// Deletes the process-1 liquidation rows of the binding for the payroll codes in Nominas,
        /// which must already be a quoted, comma-separated list such as the output of
        /// ObtenerInCodNominas. It then records an audit trail entry.
        /// </summary>
        public void BorrarLiquidacion(decimal NumVinculacion, string Nominas)
        {
            // The audit key records the binding number and the list exactly as received.
            string lllaveAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + Nominas;

            string sql = "Delete  From Liquidacion_TCL Where Numvinculacion=" + NumVinculacion.ToString() + " and CodNomina in(" + Nominas + ") and codProceso=1";

            Motor.EjecutarNoQuery(sql);
            // The trail is logged under module CL, table "Liquidacion", operation "D".
            Motor.Auditoria.Pista(NumVinculacion, EnumModulos.CL.ToString(), "Liquidacion", "D", "",lllaveAuditoria);
        }


        /// <summary>
        /// Marks with state 'R' the base liquidations of the binding that belong to payrolls in
        /// process state P or B. It writes an audit entry only when at least one code was found.
        /// </summary>
        public void MarcarLiquidacionBase(decimal NumVinculacion)
        {
            string lllaveAuditoria;
            // Calls the single-argument overload, which returns "" when there are no matching
            // payrolls. The UPDATE is then skipped entirely.
            string Nominas = ObtenerCodNominasProceso(NumVinculacion);

            if (Nominas != "")
            {
                lllaveAuditoria = " NumVinculacion = " + NumVinculacion.ToString() + " CodNomina IN (" + Nominas + ")";

                string sql = "UPDATE LiquidacionBase_TCL SET Estado = 'R' WHERE Numvinculacion = " + Motor.Sql.Numero(NumVinculacion) +
                             " AND CodNomina IN (" + Nominas + ")";
                Motor.EjecutarNoQuery(sql);
                Motor.Auditoria.Pista(NumVinculacion, EnumModulos.CL.ToString(), "LiquidacionBase", "U", lllaveAuditoria);
            }
        }

        /// <summary>
        /// Returns the quoted, comma-separated payroll codes of the binding's base liquidations
        /// whose process state is P or B.
        /// </summary>
        public string ObtenerCodNominasProceso(decimal NumVinculacion)
        {
            string CodNominas = "";
            
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    cmdTransaccionFactory.CommandText = "SELECT pl.CodNomina FROM ProcesoLiquidacion_TCL pl, LiquidacionBase_TCL lb WHERE lb.CodNomina = pl.CodNomina AND lb.Numvinculacion = " 
                        + Motor.Sql.Numero(NumVinculacion) + " AND pl.Estado IN ('P', 'B')";

                    using (IDataReader dataEmpleadoReader = cmdTransaccionFactory.ExecuteReader())
                    {
                        while (dataEmpleadoReader.Read())
                        {
                            // Each value is quoted through Motor.Sql.Cadena and followed by a
                            // comma. The final comma is trimmed afterwards, which avoids the count
                            // query used by the other list builders.
                            CodNominas += Motor.Sql.Cadena(dataEmpleadoReader.GetString(0)) + ",";
                        }
                    }
                }
            }
            // For example, for rows X and Y the loop produces 'X','Y', and TrimEnd removes the
            // trailing comma.
            if (CodNominas != "")
                CodNominas = CodNominas.TrimEnd(',');
            return CodNominas;
        }

        /// <summary>
        /// Deletes the base liquidation rows of the binding for a quoted payroll code list, without
        /// an audit entry.
        /// </summary>
        public void BorrarLiquidacionBase(decimal NumVinculacion, string Nominas)
        {
            string sql = "Delete  From LiquidacionBase_TCL Where Numvinculacion=" + NumVinculacion.ToString() + " and CodNomina in(" + Nominas + ")";
            Motor.EjecutarNoQuery( sql);

        }

        /// <summary>
        /// Deletes the process-1 liquidation messages of the binding for a quoted payroll code
        /// list.
        /// </summary>
        public void BorrarLiquidacionMensaje(decimal NumVinculacion, string Nominas)
        {
            string sql = "Delete From LiquidacionMensaje_TCL  Where CodProceso=1 and Numvinculacion=" + NumVinculacion.ToString() + " and CodNomina in(" + Nominas + ")";
            Motor.EjecutarNoQuery( sql);
        }

        /// <summary>
        /// Returns the extended description of a dependency, or "".
        /// </summary>
        public string ValidaDependencia(string CodDependencia)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
            cmdTransaccionFactory.CommandText = "Select DependenciaExt From Dependencia_VIEO Where CodDependencia=" + Motor.CrearParam(cmdTransaccionFactory, "CodDependencia", CodDependencia);
            string objDependencia = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            return objDependencia;
            }
        }

        /// <summary>
        /// Returns the dependency name if it is part of the given depuration process, or "".
        /// </summary>
        public string ValidaDependencia(string codDependencia, string codDepuracionProceso)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "SELECT dependencia FROM DepuracionDependenciasEL_VPP WHERE coddependencia = " + Motor.CrearParam(cmdTransaccionFactory, "codDependencia", codDependencia) +" AND coddepuracionproceso = " + Motor.CrearParam(cmdTransaccionFactory, "codDepuracionProceso", codDepuracionProceso);
                return Motor.LeerEscalar(cmdTransaccionFactory, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Same as the two-argument overload, with the added requirement that usuario is the
        /// responsible employee.
        /// </summary>
        public string ValidaDependencia(string codDependencia, string codDepuracionProceso, decimal usuario)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "SELECT dependencia FROM DepuracionDependenciasEL_VPP WHERE coddependencia = " + Motor.CrearParam(cmdTransaccionFactory, "codDependencia", codDependencia) 
                    + " AND coddepuracionproceso = " + Motor.CrearParam(cmdTransaccionFactory, "codDepuracionProceso", codDepuracionProceso)
                    + " AND codempleadoresponsable = " + Motor.CrearParam(cmdTransaccionFactory, "usuario", usuario);
                return Motor.LeerEscalar(cmdTransaccionFactory, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Translates a dependency's alternate code into its primary code, or "".
        /// </summary>
        public string ValidaCodigoDependencia(string CodAlterno)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
            cmdTransaccionFactory.CommandText = "Select CodDependencia From Dependencia_TEO Where CodAlterno=" + Motor.CrearParam(cmdTransaccionFactory, "CodAlterno", CodAlterno);
            string obj = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            return obj;
            }
        }

        /// <summary>
        /// Translates a dependency code into its alternate code, the reverse of
        /// ValidaCodigoDependencia.
        /// </summary>
        public string ValidaCodigoAlternoDependencia(string CodDependencia)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select CodAlterno From Dependencia_TEO Where CodDependencia=" + Motor.CrearParam(cmdTransaccionFactory, "CodDependencia", CodDependencia);
                string obj = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return obj;
            }
        }

        /// <summary>
        /// Returns the extended description of a cost centre, or "".
        /// </summary>
        public string ValidaCentroCosto(string CodCentroCosto)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
            cmdTransaccionFactory.CommandText = "Select CentroCostoExt From CentroCosto_VIPP Where CodCentroCosto=" + Motor.CrearParam(cmdTransaccionFactory, "CodCentroCosto", CodCentroCosto);
            string obj = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            return obj;
            }
        }

        /// <summary>
        /// Sucursal is inserted verbatim inside IN ( ), so the caller passes a comma-separated list
        /// of branch codes.
        /// </summary>
        public string ValidaCentroCostoEsqFrecSuc(string CodCentroCosto,string Sucursal)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                string sql = "Select CentroCostoExt From CentroCosto_VIPP Where CodCentroCosto = " + Motor.CrearParam(cmdTransaccionFactory, "CodCentroCosto", CodCentroCosto) + " AND CodSucursal IN (" + Sucursal + ")";
                cmdTransaccionFactory.CommandText = sql;
                string obj = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return obj;
            }
        }

        /// <summary>
        /// Rejects apostrophes and 'Ñ' before the lookup, then returns the description of an active
        /// concept, or "".
        /// </summary>
        public string ValidaConcepto(string CodConcepto)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                CarateresNoValidos(CodConcepto);
                cmdTransaccionFactory.CommandText = "Select Concepto From Concepto_TCL Where CodConcepto =" + Motor.CrearParam(cmdTransaccionFactory, "CodConcepto", CodConcepto) + " and Activo = 'S' ";
                string obj = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return obj;
            }
        }

        /// <summary>
        /// Throws when Valor contains an apostrophe or the letter 'Ñ'. Any occurrence of either
        /// character makes Split return more than one part. For example, "AB'C" splits into two
        /// parts.
        /// </summary>
        public void CarateresNoValidos(string Valor)
        {
            char[] delimiter = new char[] { char.Parse("'"), 'Ñ' };
            string[] lines = Valor.Split(delimiter);
            if (lines.Length > 1)
                throw new ApplicationException("Existen Caracteres invalidos");
        }

        /// <summary>
        /// Returns a company position's description, optionally limited to positions linked to the
        /// scheme codEsquema.
        /// </summary>
        public string ValidaCargoEmpresa(string CodCargoEmpresa, decimal codEsquema = 0)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                string objCargoEmpresa;
                // The restricted query is used only when the alias table maps codEsquema to 1
                // under 'IXDEDOR_DESQU' and configuration entry 6424 is "S". When codEsquema is 0,
                // the alias lookup uses entry 0.
                string permitirJP = Motor.LeerEscalar("SELECT " + Motor.Sql.ConvNumber("1") + " FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'IXDEDOR_DESQU' AND CODENTRADA = " + Motor.Sql.Numero(codEsquema) , "0").ToString();
                if (permitirJP == "1" && Motor.LeerConfiguracion(6424, "N") == "S")
                {
                    cmdTransaccionFactory.CommandText = "Select CE.CargoEmpresa From CargoEmpresa_TPP CE Join EsquemaCargoEmpresa_TPP EC On EC.CodCargoEmpresa = CE.CodCargoEmpresa Where CE.CodCargoEmpresa=" + Motor.CrearParam(cmdTransaccionFactory, "CodCargoEmpresa", CodCargoEmpresa) + " AND  EC.CodEsquemaGrupo = " + Motor.Sql.Numero(codEsquema);
                }
                else
                    cmdTransaccionFactory.CommandText = "Select CargoEmpresa From CargoEmpresa_TPP Where CodCargoEmpresa=" + Motor.CrearParam(cmdTransaccionFactory, "CodCargoEmpresa", CodCargoEmpresa);

                objCargoEmpresa = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return objCargoEmpresa;
            }
        }


        /// <summary>
        /// Returns the position description only when the position is enabled for the dependency
        /// plan, that is, when the alias table 'DPPLACARGO' maps it to 1.
        /// </summary>
        public string ValidaCargoEmpresaDepPlanta(string CodCargoEmpresa)
        {
            IDbCommand cmdTransaccionFactory;
            string objCargoEmpresa;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select CargoEmpresa From CargoEmpresa_TPP Where CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa) + " and CodCargoEmpresa in (select codEntrada from AliasNumeroDet_TH where CodAliasNumero= 'DPPLACARGO' and codSalida = 1)";
                // The text overload of LeerEscalar is used, so the command object serves only to
                // hold the SQL text.
                objCargoEmpresa = (string)Motor.LeerEscalar(cmdTransaccionFactory.CommandText, "");
            }
            return objCargoEmpresa;
        }


        /// <summary>
        /// Returns true when no employee has the given code.
        /// </summary>
        public bool ValidaNoExistaEmpleado(decimal CodEmpleado)
        {
            IDbCommand cmdTransaccionFactory;
            string objEmpleado = "";
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select CodEmpleado From Empleado_TPP Where CodEmpleado=" + CodEmpleado.ToString();
                objEmpleado = Motor.LeerEscalar(cmdTransaccionFactory, "").ToString();
            }
            if (objEmpleado == "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true when no employee has the given document number, whatever the document type.
        /// </summary>
        public bool ValidaNoExistaEmpleado(string NumDocumento)
        {
            IDbCommand cmdTransaccionFactory;
            string objEmpleado = "";
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select CodEmpleado From Empleado_TPP Where NUMDOCUMENTO = " + Motor.CrearParam(cmdTransaccionFactory, "NumDocumento", NumDocumento);
                objEmpleado = Motor.LeerEscalar(cmdTransaccionFactory, "").ToString();
            }
            if (objEmpleado == "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true when no binding has the given number.
        /// </summary>
        public bool ValidaNoExistaVinculacion(decimal NumVinculacion)
        {
            IDbCommand cmdTransaccionFactory;
            string objVinculacion = "";
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select NumVinculacion From Vinculacion_TPP Where NumVinculacion=" + NumVinculacion.ToString();
                objVinculacion = Motor.LeerEscalar(cmdTransaccionFactory, "").ToString();
            }
            if (objVinculacion == "")
                return true;
            else
                return false;
        }


        /// <summary>
        /// Picks the source of the city description from the alias entry 'HABCIUDADDESC' for input
        /// 'ACT'. When its output contains "S", Ciudad_VPP.Ciudadext is used, and otherwise
        /// Ciudad_TH.Ciudad.
        /// </summary>
        public string ValidaCiudad(decimal CodCiudad)
        {
            IDbCommand cmdTransaccionFactory;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                string objEmpleado = "";
                cmd.CommandText = "SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'HABCIUDADDESC' AND CODENTRADA = " + Motor.CrearParam(cmd, "CODENTRADA", "ACT");
                // The default "N" sends the lookup to Ciudad_TH when the alias entry is missing.
                string CiudadOPais = (string)Motor.LeerEscalar(cmd, "N");
                if(CiudadOPais.Contains("S"))
                    cmdTransaccionFactory.CommandText = "Select Ciudadext from Ciudad_VPP where CodCiudad=" + Motor.CrearParam(cmdTransaccionFactory, "CodCiudad", CodCiudad);
                else cmdTransaccionFactory.CommandText = "Select Ciudad from Ciudad_TH where CodCiudad=" + Motor.CrearParam(cmdTransaccionFactory, "CodCiudad", CodCiudad);

                objEmpleado = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return objEmpleado;
                }
            }
        }

        /// <summary>
        /// Returns the nationality text of a country, or "".
        /// </summary>
        public string ValidaNacionalidad(decimal CodPais)
        {
            string objEntidad;
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select Nacionalidad from Pais_TH Where CodPais=" + Motor.CrearParam(cmdTransaccionFactory, "CodPais", CodPais);
                objEntidad = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objEntidad;
        }

        /// <summary>
        /// Returns the profession description, or "".
        /// </summary>
        public string ValidaProfesion(decimal CodProfesion)
        {
            string objProfesion;
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select Profesion From Profesion_TPP Where CodProfesion=" + Motor.CrearParam(cmdTransaccionFactory, "CodProfesion", CodProfesion);
                objProfesion = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objProfesion;
        }

        /// <summary>
        /// Returns the profession description only when the alias table 'DPPLAPROF' maps the
        /// profession to 1.
        /// </summary>
        public string ValidaProfesionDepPlanta(decimal CodProfesion)
        {
            IDbCommand cmdTransaccionFactory;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select Profesion From Profesion_TPP Where CodProfesion=" + CodProfesion.ToString() + " and CodProfesion in (select codEntrada from aliasnumerodet_th where codaliasnumero = 'DPPLAPROF' and  CodSalida = 1)";
            }
            // Only the command's SQL text is used, executed through the text overload of
            // LeerEscalar.
            string objEntidad = (string)Motor.LeerEscalar(cmdTransaccionFactory.CommandText, "");
            return objEntidad;
        }

        /// <summary>
        /// Returns the ethnic group description, or "".
        /// </summary>
        public string ValidaEtnia(decimal CodEtnia)
        {
            string objEntidad;
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select Etnia From Etnia_TPP where CodEtnia=" + Motor.CrearParam(cmdTransaccionFactory, "CodEtnia", CodEtnia);
                objEntidad = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objEntidad;
        }

        /// <summary>
        /// Returns the attribute description for the code, or "".
        /// </summary>
        public string ValidaPerfilAtributo(decimal CodPerfilAtributo)
        {
            IDbCommand cmdTransaccionFactory;
            string objPerfilAtributo;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select Atributo From Atributo_TEO Where CodAtributo=" + Motor.Sql.Numero(CodPerfilAtributo.ToString());
                objPerfilAtributo = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objPerfilAtributo;
        }


        //Metodo que valida si otra vinculacion en las mismas fechas con la misma categoria se encuentara
        public bool ExisteVinculacionxCategoria(decimal CodEmpleado, decimal CodVinculacionCategoria, decimal NumVinculacion, DateTime FechaIngresoEmpresa, Object RetiroFecha, string RetiroConfirmado)
        {
            // Counts other bindings of the same employee and category whose dates clash with the
            // new one. sqlAnd opens a parenthesis that sqlAnd1 closes.
            string sqlVali = "";
            string sqlAnd = "";
            string sqlAnd1 = "";
            decimal Cant;
            Cant = 0;
            bool sw = false;
            if (RetiroConfirmado == "S")
                sw = true;

            sqlVali = "Select count(*) From Vinculacion_TPP Where CodEmpleado=" + CodEmpleado.ToString() + " and CodVinculacionCategoria=" + CodVinculacionCategoria.ToString() + " and NumVinculacion<>" + NumVinculacion.ToString();

            // A clash is a binding that starts on or before the new start and is still current, or
            // one that starts on or after the new start. Still current means retired on or after
            // the new start with RetiroConfirmado 'S', or RetiroConfirmado null. In SQL, AND binds
            // tighter than OR here.
            sqlAnd = " and (FechaIngresoEmpresa<=" + Motor.Sql.Fecha(FechaIngresoEmpresa) + " and (RetiroFecha >=" + Motor.Sql.Fecha(FechaIngresoEmpresa) + " and RetiroConfirmado='S' or RetiroConfirmado is null ) or FechaIngresoEmpresa>=" + Motor.Sql.Fecha(FechaIngresoEmpresa);


            // Only when the retirement is confirmed is RetiroFecha unboxed as a DateTime and used
            // to cap later-starting bindings. Otherwise every later start counts.
            if (sw)
                sqlAnd1 = " and FechaIngresoEmpresa <=" + Motor.Sql.Fecha((DateTime)RetiroFecha) + ")";
            else sqlAnd1 = ")";


            Cant = decimal.Parse(Motor.LeerEscalar( sqlVali + sqlAnd + sqlAnd1, "0").ToString());
            if (Cant > 0)
                return true;
            else
                return false;
        }


        //Metodo que valida si existe vinculacion cruzada para el empleado en esas fechas
        public bool ExisteVinculacionCruze(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIngresoEmpresa, DateTime RetiroFecha)
        {
            // True when another binding of the employee starts on or before RetiroFecha and either
            // retired, confirmed, on or after FechaIngresoEmpresa, or has no retirement date, or
            // is marked RetiroConfirmado 'N'.
            IDbCommand cmdTransaccionFactory;
            decimal Cant;
            Cant = 0;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select count(*) From Vinculacion_TPP Where CodEmpleado=" + CodEmpleado.ToString() + " and  NumVinculacion<>" + NumVinculacion.ToString() + " and FechaIngresoEmpresa <=" + Motor.Sql.Fecha(RetiroFecha.ToShortDateString()) +
                                            " and ((RetiroFecha>=" + Motor.Sql.Fecha(FechaIngresoEmpresa.ToShortDateString()) + " and RetiroConfirmado='S')or (RetiroFecha is null or RetiroConfirmado='N'))";
                Cant = decimal.Parse(Motor.LeerEscalar(cmdTransaccionFactory, "0").ToString());
            }
            if (Cant > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the attribute description only when the employee does not yet have that
        /// attribute in its profile. An attribute already assigned yields "".
        /// </summary>
        public string ValidaCodPerfilAtributo(decimal CodEmpleado, decimal CodPerfilAtributo)
        {
            IDbCommand cmdTransaccionFactory;
            string objPerfilAtributo;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select Atributo From Atributo_TEO PC Where CodAtributo=" + CodPerfilAtributo.ToString() + " and not exists (Select * From PerfilEmpleado_TPP P Where PC.CodAtributo = P.CodAtributo and CodEmpleado=" + CodEmpleado.ToString() + ")";
                objPerfilAtributo = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objPerfilAtributo;
        }


        /// <summary>
        /// Returns the bank name, or "".
        /// </summary>
        public string ValidaBanco(decimal CodBanco)
        {
            IDbCommand cmdTransaccionFactory;
            string objBanco = "";
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select Banco from Banco_TH where CodBanco=" + CodBanco.ToString();
                objBanco = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objBanco;
        }

        /// <summary>
        /// Returns the branch name only when the branch belongs to the given bank. The decimals are
        /// formatted into the SQL with string.Format.
        /// </summary>
        public string ValidarBancoSucursal(decimal CodSucursal, decimal CodBanco)
        {
            IDbCommand cmdTransaccionFactory;
            string strBancoSucursal = "";
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = string.Format("Select BancoSucursal from BancoSucursal_TH where CodBancoSucursal = {0} and CodBanco = {1}", CodSucursal, CodBanco);
                strBancoSucursal = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return strBancoSucursal;
        }

        /// <summary>
        /// Returns the branch name by branch code alone, for any bank.
        /// </summary>
        public string ValidarBancoSucursal(decimal CodSucursal)
        {
            IDbCommand cmdTransaccionFactory;
            string strBancoSucursal = "";
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = string.Format("Select BancoSucursal from BancoSucursal_TH where CodBancoSucursal = {0}", CodSucursal);
                strBancoSucursal = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return strBancoSucursal;
        }

        /// <summary>
        /// Returns the name of a third party of Tipo 'F' linked to a fund type. A CodFondoTipo of
        /// -1 skips the fund type filter, so any type is accepted.
        /// </summary>
        public string ValidaFondo(decimal CodFondo, decimal CodFondoTipo)
        {
            IDbCommand cmdTransaccionFactory;

            string objFondo;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                // The EXISTS subquery is left open here and is closed by the ")" appended after
                // the code and Tipo filters.
                cmdTransaccionFactory.CommandText = "Select Tercero From Terceros_TCL T where  exists (Select * From FondoXTipo_TPP FT where  T.CodTercero = FT.CodTercero ";
                if (CodFondoTipo != -1)
                    cmdTransaccionFactory.CommandText += " and CodFondoTipo=" + CodFondoTipo.ToString();
                cmdTransaccionFactory.CommandText += " and T.CodTercero=" + CodFondo.ToString() + " and Tipo='F')";
                objFondo = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
            return objFondo;
        }

        /// <summary>
        /// Next history sequence for the employee: MAX + 1, or 1 when the employee has no rows. For
        /// example, a maximum of 4 gives 5.
        /// </summary>
        public decimal CalculaConsecutivoHistoria(decimal CodEmpleado)
        {
            string sqlMax = "Select max(Consecutivo) From HistoriaLaboral_TPP where CodEmpleado=" + CodEmpleado.ToString();
            string Max = Motor.LeerEscalar(  sqlMax, "").ToString();

            if (Max == "")
                return 1;
            else
                return decimal.Parse(Max) + 1;
        }


        /// <summary>
        /// Next observation sequence, computed like CalculaConsecutivoHistoria over
        /// ObsEmpleado_TPP.
        /// </summary>
        public decimal CalculaConsecutivoObs(decimal CodEmpleado)
        {
            string sqlMax = "Select max(Consecutivo) From ObsEmpleado_TPP where CodEmpleado=" + CodEmpleado.ToString();
            string Max = Motor.LeerEscalar( sqlMax, "").ToString();

            if (Max == "")
                return 1;
            else
                return decimal.Parse(Max) + 1;
        }



        /// <summary>
        /// Returns the employee's insertion date as text in the provider's default format, or ""
        /// when the employee is unknown.
        /// </summary>
        public string CalculaFechaInsercion(decimal CodEmpleado)
        {
            string sqlMax = "Select FechaInsercion From Empleado_TPP Where CodEmpleado=" + CodEmpleado.ToString();
            string FecIns = Motor.LeerEscalar(  sqlMax, "").ToString();
            return FecIns;
        }


        /// <summary>
        /// Same MAX + 1 computation as CalculaConsecutivoObs over the same table.
        /// </summary>
        public decimal CalculaConsecutivoObsEmpleado(decimal CodEmpleado)
        {
            string sqlMax = "Select max(Consecutivo) From ObsEmpleado_TPP Where CodEmpleado=" + CodEmpleado.ToString();
            string Max = Motor.LeerEscalar(  sqlMax, "").ToString();

            if (Max == "")
                return 1;
            else
                return decimal.Parse(Max) + 1;
        }

        /// <summary>
        /// Returns the binding novelty description for a textual code, or "".
        /// </summary>
        public string ValidaVinculacionNovedad(string CodVinculacionNovedad)
        {
            string sqlObjeto;
            string objNovedad = "";
            sqlObjeto = "Select VinculacionNovedad From VINCULACIONNOVEDAD_TPP Where CODVINCULACIONNOVEDAD=" + Motor.Sql.Cadena(CodVinculacionNovedad);
            objNovedad = (string)Motor.LeerEscalar(  sqlObjeto, "");
            return objNovedad;
        }

        /// <summary>
        /// Returns the Opciones value of a continuity reason as an int, or 0 when the reason is
        /// unknown.
        /// </summary>
        public int ObtenerOpcionesContinuidadMotivo(decimal CodContinuidadMotivo)
        {
            string sql = "SELECT Opciones FROM ContinuidadMotivo_TPP WHERE CodContinuidadMotivo = " + CodContinuidadMotivo.ToString();
            int opciones = int.Parse(Motor.LeerEscalar(sql, "0").ToString());
            return opciones;
        }

        /// <summary>
        /// Returns the company name from the directory, or "".
        /// </summary>
        public string ObtenerEmpresaContinuidad(decimal CodEmpresaContinuidad)
        {
            string sql = "SELECT Empresa FROM EmpresaDirectorio_TH WHERE CodEmpresa = " + CodEmpresaContinuidad.ToString();
            string empresa = Motor.LeerEscalar(sql, "").ToString();
            return empresa;
        }

        /// <summary>
        /// Returns the dependency name only when the dependency is active ('S') and its structure
        /// is in state 'A'. Otherwise it returns "".
        /// </summary>
        public string ValidaDependenciaActiva(string sCodDependencia)
        {
            using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
            {
                cmdConsulta.CommandText = "select DEP.dependencia from Dependencia_TEO DEP, Estructura_TEO EST where DEP.CodEstructura=est.CodEstructura "
                                    + " and DEP.Activa= 'S' "
                                    + " and  EST.Estado='A' "
                                    + " and dep.coddependencia = " + Motor.CrearParam(cmdConsulta, "coddependencia", sCodDependencia);
                return Motor.LeerEscalar(cmdConsulta, "").ToString();
            }

        }

        /// <summary>
        /// Like ValidaDependenciaActiva, but the dependency must also have a vacancy in the given
        /// mass transfer.
        /// </summary>
        public string ValidaDependenciaTrasladoMasivo(string sCodDependencia, string sCodTrasladoMasivo)
        {
            using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
            {
                cmdConsulta.CommandText = "select DEP.dependencia from Dependencia_TEO DEP, Estructura_TEO EST where exists "
                                    + " (Select * from VacanteTrasladoMasivo_TPP V Where V.CodDependencia=DEP.CodDependencia "
                                    + " and CodTrasladoMasivo = " + Motor.CrearParam(cmdConsulta, "CodTrasladoMasivo", sCodTrasladoMasivo) + ") and DEP.CodEstructura=est.CodEstructura "
                                    + " and DEP.Activa= 'S' "
                                    + " and  EST.Estado='A' "
                                    + " and dep.coddependencia = " + Motor.CrearParam(cmdConsulta, "coddependencia", sCodDependencia);
                return Motor.LeerEscalar(cmdConsulta, "").ToString();
            }

        }


        //Se obtiene la descripción de la dependencia.
        public string DarNombreDependenciaSinImportarEstadoActual(string CodDependencia)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
            // The owner-qualified function builds the path of the parent, to which "/" and the
            // dependency's own name are appended. The dependency's state is not checked.
            cmdTransaccionFactory.CommandText = "Select " + Motor.Sql.Owner() + " DependenciaPath_FIEO(CodPadre) " + Motor.Sql.Concat() + " '/' " + Motor.Sql.Concat() + " Dependencia  From Dependencia_TEO " 
                                              + " Where CodDependencia = " + Motor.CrearParam( cmdTransaccionFactory, "CodDependencia", CodDependencia);
            return (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
            }
        }

        /// <summary>
        /// True when Fecha is on or before the latest end date of the binding's absences in state
        /// 'R'. Only the first group returned by the reader is examined.
        /// </summary>
        public bool ExisteIncapasidadEnFechaRetiro(decimal NumVinculacion, DateTime Fecha)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {
                    // Opened explicitly because the reader is taken from the command directly.
                    cnBD.Open();
                    cmdTransaccionFactory.CommandText = @" Select  Max(FechaFin) FechaFin, CodEmpleado  From Ausencia_TSS " +
                                       @" WHERE Numvinculacion= " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion) +
                                       @" AND  Estado = 'R' " +
                                       @" Group By CodEmpleado ";

                    using (IDataReader dttLeer = cmdTransaccionFactory.ExecuteReader())
                    {
                        if (dttLeer.Read())
                        {
                            // Both columns are checked for text, so that a group with a null
                            // maximum date or a null employee is skipped and the method returns
                            // false.
                            if (!string.IsNullOrWhiteSpace(dttLeer.GetValue(0).ToString()) && !string.IsNullOrWhiteSpace(dttLeer.GetValue(1).ToString()))
                            {
                                if (Fecha <= DateTime.Parse(dttLeer.GetValue(0).ToString()))
                                    return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        //método para obtener la descripción del código (text).
        public string ObtenerDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, string condicionAdicional = "")
        {
            // Generic description lookup. The table and column names are formatted into the SQL as
            // given, and only the value goes through ConvChar. condicionAdicional, when present,
            // is appended after AND.
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2} = {3}", campoDescripcion, tabla, campoCodigo, Motor.Sql.ConvChar(valor));
            if (!string.IsNullOrEmpty(condicionAdicional))
                sql += " AND " + condicionAdicional;
            return Motor.LeerEscalar(sql, string.Empty).ToString();
        }

        //método para obtener la descripción del código(varchar).
        public decimal? ObtenerDescripcionMasivo(string tabla, string campoCodigo, string valor, string campoDescripcion, string condicionAdicional = "")
        {
            // Same query as ObtenerDescripcion, but the result is converted to a decimal.
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2} = {3}", campoDescripcion, tabla, campoCodigo, Motor.Sql.ConvChar(valor));
            if (!string.IsNullOrEmpty(condicionAdicional))
                sql += " AND " + condicionAdicional;
            var resultado = Motor.LeerEscalar(sql, string.Empty).ToString();
            // An empty result becomes 0 rather than null. Any other text must convert with
            // Convert.ToDecimal, or an exception follows.
            decimal? retorno = resultado == string.Empty ? new decimal() : Convert.ToDecimal(resultado);
            return retorno;
        }

        public string ValidaUsuario(string codUsuario)
        {
            // Matching is case-insensitive, because the column is wrapped in the engine's UPPER
            // and the code is upper-cased with ToUpperInvariant.
            string sqlObjeto = "SELECT descripcionusuario FROM Usuario_TH WHERE " + Motor.Sql.Upper("usuario") + " = " + Motor.Sql.Cadena(codUsuario.ToUpperInvariant());
            return Motor.LeerEscalar(sqlObjeto, string.Empty).ToString();
        }

        public string ValidarPosicion(decimal CodPosicion, string campo, decimal dNumVinculacion = 0, decimal dVinculacionDet = 0, bool PosicionEstado = true)
        {
            //Se comprueba que la posición esté vacante
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                // Reads the requested column of the position. With PosicionEstado true, the
                // position must also be in state VACANTE.
                cmdTransaccionFactory.CommandText = "SELECT " + campo + " FROM POSICIONCONTRATACION_TEO WHERE " + (PosicionEstado ? "ESTADO = 'VACANTE' AND " : "") + " CODPOSICION = " + Motor.Sql.Numero(CodPosicion);
                string cod = Motor.LeerEscalar(cmdTransaccionFactory, "").ToString();
                // The fallback runs only when nothing was found and campo is CODPOSICION. It
                // compares the position with the one stored on the given binding detail and
                // returns the code if they match.
                if (string.IsNullOrEmpty(cod) && campo == "CODPOSICION")
                {
                    //Se hace la corrección en el caso en el que al aplicar un proceso a varios empleados a la vez se dañe la posición que está asociada
                    //al empleado que se va a trabajar, entonces se comprueba si la posición es la misma del empleado y se devuelve el código
                    //para que el procedimiento continue sin problemas.
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        cmd.CommandText = string.Format("SELECT CODPOSICION FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = {0} AND VINCULACIONDET = {1}", dNumVinculacion, dVinculacionDet);
                        // A missing detail yields the 0 default, so for a nonzero CodPosicion the
                        // comparison fails and the empty cod is returned.
                        decimal posicionActual = Convert.ToDecimal(Motor.LeerEscalar(cmd, 0));
                        if (CodPosicion == posicionActual)
                        {
                            return CodPosicion.ToString();
                        }
                    }
                }
                return cod;
            }
        }

        /// <summary>
        /// Existence check for a position code, which is quoted as text in the SQL.
        /// </summary>
        public bool ValidarPosicionExiste(decimal CodPosicion)
        {
            string sqlVaali = "SELECT 1 FROM POSICIONCONTRATACION_TEO WHERE CODPOSICION = " + Motor.Sql.Cadena(CodPosicion.ToString());
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// True only when the position exists and is in state OCUPADO.
        /// </summary>
        public bool ValidarPosicionOcupada(decimal CodPosicion)
        {
            string sqlVaali = "SELECT 1 FROM POSICIONCONTRATACION_TEO WHERE ESTADO = 'OCUPADO' AND CODPOSICION = " + Motor.Sql.Cadena(CodPosicion.ToString());
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            if (Cant == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Marks the position OCUPADO, then logs an audit entry under module CL for
        /// POSICIONCONTRATACION_TEO with operation "U".
        /// </summary>
        public void ActualizarEstadoPosicion(decimal CodPosicion)
        {
            string Sql = "UPDATE POSICIONCONTRATACION_TEO SET Estado = 'OCUPADO' WHERE CODPOSICION = " + Motor.Sql.Numero(CodPosicion);
            Motor.EjecutarNoQuery( Sql);
            Motor.Auditoria.Pista(CodPosicion, EnumModulos.CL.ToString(), "POSICIONCONTRATACION_TEO", "U", "");
        }

        /// <summary>
        /// True when the employee has at least one family member flagged DEPTRIBUTARIO = 1.
        /// </summary>
        public bool Validardeptributario(string Codempleado)
        {
            string sqlVaali = "SELECT COUNT(NUMDOC) FROM FAMILIAR_TPP where CODEMPLEADO = " + Motor.Sql.Cadena(Codempleado) + " AND DEPTRIBUTARIO  = 1";
            decimal Cant;
            Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali,  0).ToString());
            if (Cant != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true when the family member with that sequence is not a tax dependent, including
        /// when no such member exists. An empty sequence is treated as "0".
        /// </summary>
        public bool ValidarConsecutivo(string Codempleado, string Consecutivo)
        {
            if (Consecutivo == "") Consecutivo = "0";
            // The CASE yields 'S' only when the subquery finds DEPTRIBUTARIO = 1. Oracle requires
            // a FROM clause, so " from dual " is appended only for the OracleClient provider.
            string sqlVaali = "select case when (SELECT DEPTRIBUTARIO FROM FAMILIAR_TPP WHERE CODEMPLEADO = " + Motor.Sql.Cadena(Codempleado) + " AND CONSECUTIVO = " + Motor.Sql.Cadena(Consecutivo) + " AND DEPTRIBUTARIO=1)=1 then 'S' else 'N' end " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " from dual " : "");
            string obj;
            obj = Motor.LeerEscalar(sqlVaali, 0).ToString();
            if (obj == "N")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the report novelty description, or "".
        /// </summary>
        public string ValidaReporteNovedad(string Codigo)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "SELECT REPORTENOVEDAD FROM REPORTENOVEDAD_TPP WHERE CODREPORTENOVEDAD=" + Motor.CrearParam(cmdTransaccionFactory, "CODREPORTENOVEDAD", Codigo);
                string objEntidad = (string)Motor.LeerEscalar(cmdTransaccionFactory, "");
                return objEntidad;
            }
        }

        /// <summary>
        /// Returns the binding's state code, or 0 when the binding does not exist.
        /// </summary>
        public decimal ObtenerEstadoVinculacion(decimal NumVinculacion)
        {
            string sqlVaali = " Select CODVINCULACIONESTADO from Vinculacion_TPP where Numvinculacion=" + NumVinculacion.ToString();
            decimal Cant = decimal.Parse(Motor.LeerEscalar(sqlVaali, 0).ToString());
            return Cant;
        }

        /// <summary>
        /// Returns the description of a binding state code, or "".
        /// </summary>
        public string ObtenerDescripcionEstadoVinculacion(decimal CodVinculacionEstado)
        {
            string sqlVaali = " Select VINCULACIONESTADO from VinculacionEstado_TPP where CODVINCULACIONESTADO=" + CodVinculacionEstado.ToString();
            string Cant = Motor.LeerEscalar(sqlVaali, string.Empty).ToString();
            return Cant;
        }
        //************METODOS FIN-PROPIOS************
    }
}
