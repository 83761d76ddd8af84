/*
 * Reads and updates payroll-liquidation data through the Motor helper. Query results go into
 * shared DataTables such as TablaMultiPeriodoLista, TablaRetroActivoLista,
 * TablaLiquidacionMensaje, TablaSentencia, TablaProcesoAdicional and TablaNovPeriodicaDias30,
 * single rows or values go back through ref parameters or return values, and UPDATE and INSERT
 * statements change row states or add rows. The list loaders share one pattern: a base SELECT, a
 * switch on the text Opcion that appends an IN or EXISTS clause, and ParametrosLista, which turns
 * a comma-separated string into named command parameters. Some methods create and dispose their
 * own connection, while others open and close the shared cnBD around the read. Both
 * CargarNovPeriodicaDias30 overloads and CodCalendarioVinculacion read the current vinculación
 * from the field dNumVinculacion, and the first overload also reads sFormulacionCodConceptoGrupo,
 * so these fields must be set before those calls.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        #region Multi periodos
        /// <summary>
        /// Fills TablaMultiPeriodoLista with Sentencia_TCL rows in the given Estado, joined to
        /// their Vinculacion_TPP and to VinculacionDet_TPP rows of TipoReg 2, then narrowed by
        /// Opcion and Lista.
        /// </summary>
        public void CargarMultiPeriodoLista(string Opcion, string Lista, bool Erroneos, int CodProceso, string CodNomina, string Estado)
        {
            // A fresh connection is created and disposed together with the command, so the shared
            // cnBD is left untouched.
            using (IDbConnection cnConsultasBD = Motor.CrearConnection())
            using (IDbCommand dcConsultasBD = Motor.CrearCommand(cnConsultasBD))
            {
                // CODEMPLEADO SE OBTIENE DESDE LA VINCULACION
                dcConsultasBD.CommandText = "SELECT s.NumVinculacion, s.FechaIni, s.FechaFin, s.CodSentencia FROM Sentencia_TCL s, Vinculacion_TPP v, VinculacionDet_TPP vd WHERE s.Estado = " + Motor.CrearParam(dcConsultasBD, "Estado", Estado) + " AND v.NumVinculacion = s.NumVinculacion AND vd.NumVinculacion = v.NumVinculacion AND vd.TipoReg = 2";

                // An Opcion value not listed here adds no condition, so the query returns every
                // sentencia in that Estado. "Empleado" and "Retiro" share the CodEmpleado filter.
                switch (Opcion)
                {
                    case "Empleado":
                    case "Retiro":
                        // Lista is never pasted into the SQL. ParametrosLista adds one parameter
                        // per value, named with the prefix plus an index (Lista0, Lista1, ...),
                        // and returns their placeholders for the IN list.
                        dcConsultasBD.CommandText = dcConsultasBD.CommandText + " AND v.CodEmpleado IN (" + ParametrosLista(dcConsultasBD, "Lista", Lista) + ")";
                        break;

                    case "Esquema":
                        dcConsultasBD.CommandText = dcConsultasBD.CommandText + " AND vd.CodEsquema IN (" + ParametrosLista(dcConsultasBD, "Lista", Lista) + ")";
                        break;

                    case "CentroCosto":
                        dcConsultasBD.CommandText = dcConsultasBD.CommandText + " AND vd.CodCentroCosto IN (" + ParametrosLista(dcConsultasBD, "Lista", Lista) + ")";
                        break;

                    case "Cargo":
                        // VinculacionDet_TPP stores CodCargoEmpresa rather than CodCargo, so the
                        // Cargo filter goes through CargoEmpresa_TPP to compare against CodCargo.
                        dcConsultasBD.CommandText = dcConsultasBD.CommandText + " AND EXISTS (SELECT 'X' FROM CargoEmpresa_TPP ce WHERE ce.CodCargoEmpresa = vd.CodCargoEmpresa AND ce.CodCargo IN (" + ParametrosLista(dcConsultasBD, "Lista", Lista) + "))";
                        break;

                    case "Sucursal":
                        dcConsultasBD.CommandText = dcConsultasBD.CommandText + " AND vd.CodSucursal IN (" + ParametrosLista(dcConsultasBD, "Lista", Lista) + ")";
                        break;

                    case "Lista":
                        // For this option Lista holds list codes. An employee matches when its
                        // code appears as VALOR in LISTADET_TH under any of those lists.
                        dcConsultasBD.CommandText = dcConsultasBD.CommandText + " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + ParametrosLista(dcConsultasBD, "Lista", Lista) + "))";
                        break;
                }

                // Rows come back grouped by CodEsquema and, within each scheme, ordered by
                // NumVinculacion.
                dcConsultasBD.CommandText = dcConsultasBD.CommandText + " ORDER BY vd.CodEsquema, vd.NumVinculacion";
                Motor.CargarDatos(TablaMultiPeriodoLista, dcConsultasBD);
            }
        }

        /// <summary>
        /// Splits lista on commas, trims each piece and strips one pair of enclosing single quotes,
        /// turning doubled quotes inside into single ones. For example, "'01', 'O''B'" yields
        /// parameters prefix0="01" and prefix1="O'B" and returns their placeholders joined by ", ".
        /// An empty lista still produces one parameter with an empty value, and a null lista throws
        /// NullReferenceException at Split. Names repeat for the same prefix, so each prefix must
        /// be used only once per command.
        /// </summary>
        private string ParametrosLista(IDbCommand cmd, string prefijo, string lista)
        {
            string[] valores = lista.Split(',');
            string[] nombres = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++)
            {
                string valor = valores[i].Trim();
                // The length check of at least two keeps a lone quote character from being treated
                // as an enclosing pair.
                if (valor.Length >= 2 && valor[0] == '\'' && valor[valor.Length - 1] == '\'')
                    valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
                // The text of the created parameter object is the placeholder that the caller
                // splices into the SQL.
                nombres[i] = Motor.CrearParam(cmd, prefijo + i.ToString(), valor).ToString();
            }
            return string.Join(", ", nombres);
        }
        #endregion

        #region Retroactivos

        /// <summary>
        /// Fills TablaRetroActivoLista with NovRetroactivo_TCL rows whose FechaLiquidacion equals
        /// FechaLiq and whose Estado is not 'H', for vinculaciones with CodVinculacionEstado 2. The
        /// results can be narrowed by Opcion and, when Erroneos is set, by existing error messages.
        /// The command runs on the shared cnBD and is disposed in the finally block.
        /// </summary>
        public void CargarListaRetroActivosInactivos(string Opcion, string Lista, DateTime FechaLiq, bool Erroneos, int CodProceso, string CodNomina)
        {
            string sCadena = "";

            IDbCommand selectCommand = Motor.CrearCommand(cnBD);

            // FechaLiq is written into the text as a literal through Motor.Sql.Fecha, while the
            // Opcion values are bound as parameters on the same command.
            sCadena = "Select NR.NumVinculacion,NR.FechaIni,NR.FechaFin from NovRetroactivo_TCL NR,VinculacionDet_TPP VD,Vinculacion_TPP V where " +
                      " V.Numvinculacion = VD.Numvinculacion and NR.NumVinculacion = VD.Numvinculacion " +
                       " and V.CodVinculacionEstado = 2" +
                      " and NR.Estado<>'H' " +
                    " and NR.FechaLiquidacion=" + Motor.Sql.Fecha(FechaLiq);

            // An Opcion outside these cases adds no filter. Unlike the other loaders, "Retiro" is
            // not handled here.
            switch (Opcion)
            {
                case "Empleado":
                    sCadena += " and V.CodEmpleado in (" + ParametrosLista(selectCommand, "Lista", Lista) + ")";
                    break;

                case "Esquema":
                    sCadena += " and VD.CodEsquema in(" + ParametrosLista(selectCommand, "Lista", Lista) + ")";
                    break;

                case "CentroCosto":
                    sCadena += " and CodCentroCosto in(" + ParametrosLista(selectCommand, "Lista", Lista) + ")";
                    break;

                case "Cargo":
                    sCadena += " and exists( Select * from CargoEmpresa_TPP CE where VD.CodCargoEmpresa = CE.CodCargoEmpresa and CE.CodCargo in(" + ParametrosLista(selectCommand, "Lista", Lista) + "))";
                    break;

                case "Sucursal":
                    sCadena += " and CodSucursal in(" + ParametrosLista(selectCommand, "Lista", Lista) + ")";
                    break;

                case "Lista":
                    sCadena += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + ParametrosLista(selectCommand, "Lista", Lista) + "))";
                    break;
            }


            // Keeps only vinculaciones that have at least one message of Tipo 'E' for this
            // CodProceso and CodNomina. The process code goes in as integer text and the nómina as
            // a literal quoted by Motor.Sql.Cadena.
            if (Erroneos)
                sCadena += " and Exists(Select * from LiquidacionMensaje_TCL LM where LM.Tipo='E' and V.NumVinculacion = LM.NumVinculacion and LM.CodProceso=" + CodProceso.ToString() + " and LM.CodNomina=" + Motor.Sql.Cadena(CodNomina) + ")";


            sCadena += " order by VD.CodEsquema,VD.NumVinculacion";


            // The text is assigned only once every clause is appended. The parameters
            // ParametrosLista added earlier are already on selectCommand and match the
            // placeholders in this text.
            selectCommand.CommandText = sCadena;

            try
            {
                Motor.CargarDatos(TablaRetroActivoLista, selectCommand);
            }

            finally
            {
                selectCommand.Dispose();
            }
        }
        #endregion

        #region Mensajes
        /// <summary>
        /// Fills TablaLiquidacionMensaje from the view LiquidacionMensaje_VICL for one process code
        /// and nómina. When Lista is not empty, the rows are narrowed by Opcion. CodNomina is bound
        /// as a parameter, while the process code is written as integer text.
        /// </summary>
        public void CargarMensaje(enumProcesoL CodProceso, string Opcion, string Lista, string CodNomina)

        {
            string sCadena;
            string sAux = "";
            string sIn = "";

            IDbCommand selectCommand = Motor.CrearCommand(cnBD);

            //ANALIZA Y HACE UN CONJUNTO "IN" PARA LOS DATOS QUE PUEDEN VENIR DEL MONITOR
            if (CodProceso == enumProcesoL.Nomina)
            {
                if (ExisteProcesoLiquidacionParcial())
                    sIn = ((int)enumProcesoL.Nomina).ToString();
                else
                    sIn = ((int)enumProcesoL.Nomina).ToString();
            }
            else
                sIn = ((int)CodProceso).ToString();

            //INICIA LA SENTENCIA SQL
            sCadena = "Select * from LiquidacionMensaje_VICL LM where CodProceso IN(" + sIn + ")  and CodNomina=" + Motor.CrearParam(selectCommand, "CodNomina");

            // BUSCA EMPLEADOS ESPECIFICOS
            if (Lista != "")
            {
                // An empty Lista skips this switch, and an unlisted Opcion leaves sAux empty. In
                // both cases every message for the process and nómina is loaded.
                switch (Opcion)
                {
                    case "Empleado":
                    case "Retiro":
                        sAux = " and CodEmpleado in (" + ParametrosLista(selectCommand, "Lista", Lista) + ")";
                        break;

                    case "Esquema":
                        // The Esquema, CentroCosto, Sucursal, Usuario and NuevosPensionados
                        // filters test only the VinculacionDet_TPP row with the latest non-null
                        // FechaIni among TipoReg 1 and 2 rows. A vinculación whose earlier row had
                        // scheme A and whose later row has scheme B therefore matches B only.
                        sAux = " and Exists(Select * from VinculacionDet_TPP VD where LM.NumVinculacion = VD.NumVinculacion and CodEsquema in(" + ParametrosLista(selectCommand, "Lista", Lista) + ") AND vd.FechaIni IS NOT NULL AND vd.FechaIni = (  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2  WHERE v2.NumVinculacion = vd.NumVinculacion  AND v2.FechaIni IS NOT NULL  AND v2.TipoReg IN (1, 2) ))";
                        break;

                    case "CentroCosto":
                        sAux = " and Exists(Select * from VinculacionDet_TPP VD where LM.NumVinculacion = VD.NumVinculacion and CodCentroCosto in(" + ParametrosLista(selectCommand, "Lista", Lista) + ") AND vd.FechaIni IS NOT NULL AND vd.FechaIni = (  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2  WHERE v2.NumVinculacion = vd.NumVinculacion  AND v2.FechaIni IS NOT NULL  AND v2.TipoReg IN (1, 2) ))";
                        break;

                    case "Sucursal":
                        sAux = " and Exists(Select * from VinculacionDet_TPP VD where LM.NumVinculacion = VD.NumVinculacion and CodSucursal in(" + ParametrosLista(selectCommand, "Lista", Lista) + ") AND vd.FechaIni IS NOT NULL AND vd.FechaIni = (  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2  WHERE v2.NumVinculacion = vd.NumVinculacion  AND v2.FechaIni IS NOT NULL  AND v2.TipoReg IN (1, 2) ))";
                        break;

                    case "Usuario":
                        // The match goes through Pensionado_TPP and PENSION_TPP on
                        // UsuarioAsignado, so a vinculación without a pensionado row can never
                        // match this option.
                        sAux = " and Exists(Select * from VinculacionDet_TPP VD INNER JOIN Pensionado_TPP PE ON VD.NumVinculacion = PE.NumVinculacion INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION where LM.NumVinculacion = VD.NumVinculacion and P.UsuarioAsignado in(" + ParametrosLista(selectCommand, "Lista", Lista) + ") AND vd.FechaIni IS NOT NULL AND vd.FechaIni = (  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2  WHERE v2.NumVinculacion = vd.NumVinculacion  AND v2.FechaIni IS NOT NULL  AND v2.TipoReg IN (1, 2) ))";
                        break;

                    case "NuevosPensionados":
                        // Here Lista carries CodEstadoPensionado values rather than user names.
                        sAux = " and Exists(Select * from VinculacionDet_TPP VD INNER JOIN Pensionado_TPP PE ON VD.NumVinculacion = PE.NumVinculacion INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION where LM.NumVinculacion = VD.NumVinculacion and PE.CodEstadoPensionado in(" + ParametrosLista(selectCommand, "Lista", Lista) + ") AND vd.FechaIni IS NOT NULL AND vd.FechaIni = (  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2  WHERE v2.NumVinculacion = vd.NumVinculacion  AND v2.FechaIni IS NOT NULL  AND v2.TipoReg IN (1, 2) ))";
                        break;

                    case "Lista":
                        // CODEMPLEADO is unqualified and is compared against the view's column.
                        sAux = " AND CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + ParametrosLista(selectCommand, "Lista", Lista) + "))";
                        break;
                }

            }

            // TERMINA SENTENCIA SQL Y CARGA LOS DATOS
            selectCommand.CommandText = sCadena + sAux;
            // The CodNomina parameter was created without a value while the text was built, and it
            // gets its value here before execution.
            Motor.ValorParam(selectCommand, "CodNomina", CodNomina);

            try
            {
                Motor.CargarDatos(TablaLiquidacionMensaje, selectCommand);
            }

            finally
            {
                selectCommand.Dispose();
            }
        }
        #endregion

        #region procesodet

        /// <summary>
        /// Looks up the CodProceso of one ProcesoLiquidacionDet_TCL row and casts it to
        /// enumProcesoL. enumProcesoL.ND is passed to LeerEscalar as the fallback value.
        /// </summary>
        public enumProcesoL ProcesoDet(string CodNomina, int CodProcesoLiquidacionDet)
        {
            string sSql;
            enumProcesoL eRetorno = enumProcesoL.ND;

            // CodNomina is quoted through Motor.Sql.Cadena, and the detail code is written as
            // plain integer text.
            sSql = "Select CodProceso from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(CodNomina) +
                " and CodProcesoLiquidacionDet=" + CodProcesoLiquidacionDet.ToString();
            // CodProceso is converted to decimal before narrowing to int and then to the enum.
            eRetorno = (enumProcesoL)(int)Convert.ToDecimal(Motor.LeerEscalar(sSql, enumProcesoL.ND));
            return eRetorno;

        }

        /// <summary>
        /// Joins ProcesoLiquidacion_TCL with its detail table on CodNomina and copies the first
        /// matching row into the five ref arguments. When there is no row, the arguments keep the
        /// caller's values. CodProceso is unboxed as decimal and then narrowed to int, so a
        /// provider value of another type or DBNull throws InvalidCastException.
        /// </summary>
        public void DatosProcesoLiquidacion(string CodNomina, int CodProcesoLiquidacionDet, ref string Estado, ref int CodProceso, ref object CodFrecuencia,
            ref object FechaCorte, ref object CodConceptoGrupo)
        {
            IDataReader dr;

            using (dcDatosProcesoLiquidacion = Motor.CrearCommand(cnBD))
            {
                dcDatosProcesoLiquidacion.CommandText = "Select Estado,CodProceso,CodFrecuencia,FechaCorte,CodConceptoGrupo from ProcesoLiquidacion_TCL PL,ProcesoLiquidacionDet_TCL PLD" +
                    " where PL.CodNomina= PLD.CodNomina and PL.CodNomina = " + Motor.CrearParam(dcDatosProcesoLiquidacion, "CodNomina") +
                    " and PLD.CodProcesoLiquidacionDet=" + Motor.CrearParam(dcDatosProcesoLiquidacion, "CodProcesoLiquidacionDet");
                Motor.ValorParam(dcDatosProcesoLiquidacion, "CodNomina", CodNomina);
                Motor.ValorParam(dcDatosProcesoLiquidacion, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
            }

            // The connection is taken from the command and closed in finally, even if the reader
            // or one of the casts throws.
            dcDatosProcesoLiquidacion.Connection.Open();
            try
            {
                dr = Motor.CrearDataReader(dcDatosProcesoLiquidacion);
                if (dr.Read())
                {
                    Estado = dr["Estado"].ToString();
                    CodProceso = (int)(decimal)dr["CodProceso"];
                    CodFrecuencia = dr["CodFrecuencia"];
                    FechaCorte = dr["FechaCorte"];
                    CodConceptoGrupo = dr["CodConceptoGrupo"];

                }
                dr.Close();
            }
            finally { dcDatosProcesoLiquidacion.Connection.Close(); }

        }

        /// <summary>
        /// Reads one CosteoProceso_TCL row into the ref arguments and leaves them unchanged when
        /// none matches. FechaCorte and Multiplicador are unboxed directly, so DBNull in those
        /// columns throws InvalidCastException. The string columns use ToString, which turns DBNull
        /// into an empty string.
        /// </summary>
        public void DatosCosteoProceso(string CodCosteoProceso, ref DateTime FechaCorte, ref string Estado, ref string CodConceptoGrupo,
            ref string GradoPorDefecto, ref decimal Multiplicador)
        {
            IDataReader dr;

            IDbCommand CommandBD = Motor.CrearCommand(cnBD);
            CommandBD.CommandText = "Select FechaCorte,Estado,CodConceptoGrupo,GradoPorDefecto,Multiplicador from CosteoProceso_TCL" +
                " where CodCosteoProceso= " + Motor.CrearParam(CommandBD, "CodCosteoProceso", CodCosteoProceso);

            try
            {
                // Open sits inside try, so the finally block runs the Close and Dispose calls even
                // when Open itself fails.
                CommandBD.Connection.Open();
                dr = Motor.CrearDataReader(CommandBD);
                if (dr.Read())
                {
                    FechaCorte = (DateTime)dr["FechaCorte"];
                    Estado = dr["Estado"].ToString();
                    CodConceptoGrupo = dr["CodConceptoGrupo"].ToString();
                    GradoPorDefecto = dr["GradoPorDefecto"].ToString();
                    Multiplicador = (decimal)dr["Multiplicador"];

                }
                dr.Close();
            }
            finally
            {
                CommandBD.Connection.Close();
                CommandBD.Dispose();
            }

        }

        /// <summary>
        /// Counts detail rows for the nómina and process code and returns true for any count other
        /// than zero. Going through ToString and int.Parse accepts whatever numeric type the
        /// provider returns for count(*).
        /// </summary>
        public bool ExisteProcesoLiquidacionDet(string CodNomina, enumProcesoL CodProceso)
        {
            string sSql;
            bool bRetorno;

            sSql = "Select count(*) from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(CodNomina) +
                " and CodProceso=" + ((int)CodProceso).ToString();

            bRetorno = int.Parse(Motor.LeerEscalar(sSql).ToString()) == 0 ? false : true;

            return bRetorno;

        }

        /// <summary>
        /// Returns true when PROCESO_TCL has a row with CODPROCESO 25. The query selects the
        /// constant 1, and 0 is passed to LeerEscalar as the fallback value.
        /// </summary>
        public bool ExisteProcesoLiquidacionParcial()
        {
            string sSql;
            bool bRetorno;

            sSql = "SELECT 1 FROM PROCESO_TCL WHERE CODPROCESO=25";

            bRetorno = int.Parse(Motor.LeerEscalar(sSql, 0).ToString()) == 0 ? false : true;

            return bRetorno;

        }
        #endregion

        #region frecuencia
        /// <summary>
        /// Reads the FechaIni and FechaFin of one Frecuencia_TCL row into the ref arguments. It
        /// throws ApplicationException when the code has no row, so the caller never receives unset
        /// dates silently. It opens and closes the shared cnBD.
        /// </summary>
        public void DatosFrecuencia(decimal CodFrecuencia, ref DateTime FechaIni, ref DateTime FechaFin)
        {
            IDataReader dr;

            using (dcDatosFrecuencia = Motor.CrearCommand(cnBD))
            {
                dcDatosFrecuencia.CommandText = "Select FechaIni,FechaFin from Frecuencia_TCL" +
                    " where CodFrecuencia= " + Motor.CrearParam(dcDatosFrecuencia, "CodFrecuencia");
                Motor.ValorParam(dcDatosFrecuencia, "CodFrecuencia", CodFrecuencia);

                cnBD.Open();
                try
                {
                    dr = Motor.CrearDataReader(dcDatosFrecuencia);
                    if (dr.Read())
                    {
                        FechaIni = (DateTime)dr["FechaIni"];
                        FechaFin = (DateTime)dr["FechaFin"];
                    }
                    else
                        throw new ApplicationException("Datos no encontrados para frecuencia en funcion DatosFrecuencia");
                    dr.Close();
                }
                finally { cnBD.Close(); }
            }

        }
        #endregion

        #region Datos del cargo

        /// <summary>
        /// Maps a CodCargoEmpresa to its CodCargo through CargoEmpresa_TPP. It throws
        /// ApplicationException, naming the code, when no row matches. The cast to string throws
        /// InvalidCastException if the column holds DBNull.
        /// </summary>
        public string DatosCargo(string CodCargoEmpresa)
        {
            string CodCargo = "";
            IDataReader dr;

            using (dcDatosCargo = Motor.CrearCommand(cnBD))
            {
                dcDatosCargo = Motor.CrearCommand(cnBD);
                dcDatosCargo.CommandText = "Select CodCargo from CargoEmpresa_TPP " +
                    " where CodCargoEmpresa= " + Motor.CrearParam(dcDatosCargo, "CodCargoEmpresa");
            }
            Motor.ValorParam(dcDatosCargo, "CodCargoEmpresa", CodCargoEmpresa);

            cnBD.Open();
            try
            {
                // The reader sits in a using block, so it is disposed before finally closes cnBD.
                using (dr = Motor.CrearDataReader(dcDatosCargo))
                {
                    if (dr.Read())
                        CodCargo = (string)dr["CodCargo"];
                    else
                        throw new ApplicationException(string.Format("Datos no encontrados en funcion DatosCargo. CodCargoEmpresa={0} ", CodCargoEmpresa));
                }
            }
            finally { cnBD.Close(); }

            return CodCargo;

        }
        #endregion

        #region Novedades

        /// <summary>
        /// Hace que novedades de retroactivos sean programadas para calcular o no
        /// </summary>
        /// <param name="CodNomina"></param>
        /// <param name="CodProcesoLiquidacionDet"></param>
        /// <param name="FechaIni">Desde</param>
        /// <param name="FechaFin">Hasta</param>
        /// <param name="Incluir"></param>
        public int ProgramarRetroactivo(string CodNomina, decimal CodProcesoLiquidacionDet,
            DateTime FechaIni, DateTime FechaFin, bool Incluir)
        {
            // With Incluir set, the FechaCorte of the detail row becomes the FechaLiquidacion of
            // every matching novelty, and the Estado becomes 'P'. Otherwise rows that have a
            // FechaLiquidacion return to 'R' and lose it. Both UPDATEs filter only by dates and
            // Estado, and CodNomina serves only to look up FechaCorte. The result is what
            // Motor.EjecutarNoQuery returns.
            string sCadena;

            if (Incluir)
            {
                DateTime dFechaCorte;

                // DBNull is the fallback value, so a missing row or a null FechaCorte makes the
                // DateTime cast throw InvalidCastException.
                dFechaCorte = (DateTime)Motor.LeerEscalar("FechaCorte", "ProcesoLiquidacionDet_TCL",
                    "CodNomina=" + Motor.Sql.Cadena(CodNomina) + " and CodProcesoLiquidacionDet=" + CodProcesoLiquidacionDet.ToString(),
                    DBNull.Value);

                // A row is affected only when its whole range lies inside [FechaIni, FechaFin].
                // With bounds from the 1st to the 31st of a month, a row spanning the 5th to the
                // 20th qualifies, but one running into the next month does not. Rows in state 'H'
                // are never touched.
                sCadena = "Update NovRetroactivo_TCL " +
                    " set Estado='P',FechaLiquidacion = " + Motor.Sql.Fecha(dFechaCorte) +
                    " Where FechaIni >=" + Motor.Sql.Fecha(FechaIni) +
                    " and FechaFin <=" + Motor.Sql.Fecha(FechaFin) +
                    " and Estado<>'H'";
            }
            else
            {
                sCadena = "Update NovRetroactivo_TCL " +
                    " set Estado='R',FechaLiquidacion = NULL " +
                    " Where Estado<>'H'" +
                    " and FechaLiquidacion is not NULL" +
                    " and FechaIni >=" + Motor.Sql.Fecha(FechaIni) +
                    " and FechaFin <=" + Motor.Sql.Fecha(FechaFin);
            }

            return Motor.EjecutarNoQuery(sCadena);
        }

        /// <summary>
        /// Hace que sentencias de retroactivos sean programadas o no para procesar multi periodos
        /// </summary>
        /// <param name="CodNomina"></param>
        /// <param name="CodProcesoLiquidacionDet"></param>
        /// <param name="FechaIni">Desde</param>
        /// <param name="FechaFin">Hasta</param>
        /// <param name="Incluir"></param>
        public int ProgramarMultiPeriodo(string CodNomina, decimal CodProcesoLiquidacionDet, DateTime FechaIni, DateTime FechaFin, bool Incluir)
        {
            // Moves Sentencia_TCL rows between states 'R' and 'P'. Including sets 'P' and stamps
            // FechaProceso with the detail's FechaCorte, and excluding sets 'R' and clears
            // FechaProceso. Each direction touches only rows currently in the opposite state, so
            // repeating a call changes nothing more.
            string sCadena;

            if (Incluir)
            {
                object oFechaCorte;

                oFechaCorte = Motor.LeerEscalar("FechaCorte", "ProcesoLiquidacionDet_TCL", "CodNomina = " + Motor.Sql.Cadena(CodNomina) + " AND CodProcesoLiquidacionDet = " + CodProcesoLiquidacionDet.ToString(), DBNull.Value);

                // This explicit check turns a missing detail row or a null FechaCorte into an
                // ApplicationException before the DateTime cast.
                if (oFechaCorte == DBNull.Value)
                    throw new ApplicationException("No se puede obtener FECHACORTE del proceso de liquidacion detalle");

                // Unlike ProgramarRetroactivo, this uses an overlap test: FechaIni <= the upper
                // bound and FechaFin >= the lower bound. A sentencia that starts inside the range
                // and ends after it is therefore included.
                sCadena = "UPDATE Sentencia_TCL SET Estado = 'P', FechaProceso = " + Motor.Sql.Fecha((DateTime)oFechaCorte) + " WHERE FechaIni <= " + Motor.Sql.Fecha(FechaFin) + " AND FechaFin >= " + Motor.Sql.Fecha(FechaIni) + " AND Estado IN ('R')";
            }
            else
            {
                sCadena = "UPDATE Sentencia_TCL SET Estado = 'R', FechaProceso = null WHERE FechaIni <= " + Motor.Sql.Fecha(FechaFin) + " AND FechaFin >= " + Motor.Sql.Fecha(FechaIni) + " AND Estado IN ('P')";
            }

            return Motor.EjecutarNoQuery(sCadena);
        }

        #endregion

        #region Procesos

        /// <summary>
        /// Obtiene el CODPROCESO de un detalle de proceso de liquidacion
        /// </summary>
        /// <param name="CodProcesoLiquidacionDet"></param>
        public decimal ObtenerCodProceso(string CodNomina, decimal CodProcesoLiquidacionDet)
        {
            IDbCommand cmdBD;
            object oCodProceso;

            using (IDbConnection cnConsultasBD = Motor.CrearConnection())
            using (cmdBD = Motor.CrearCommand(cnConsultasBD))
            {
                // Both keys are bound as parameters on a connection created only for this query.
                cmdBD.CommandText = "SELECT CodProceso FROM ProcesoLiquidacionDet_TCL WHERE CodNomina =" + Motor.CrearParam(cmdBD, "CodNomina", CodNomina) + " AND CodProcesoLiquidacionDet =" + Motor.CrearParam(cmdBD, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
                oCodProceso = Motor.LeerEscalar(cmdBD, DBNull.Value);
            }
            // A missing row and a null CodProceso both arrive as the DBNull fallback and raise an
            // ApplicationException that names the nómina and detail code.
            if (oCodProceso == DBNull.Value)
                throw new ApplicationException(string.Format("No se puede leer CodProceso de la Nomina {0}, CodProcesoLiquidacionDet {1}", CodNomina, CodProcesoLiquidacionDet));

            // The unboxing cast requires the provider to return CodProceso as decimal, otherwise
            // it throws InvalidCastException.
            return (decimal)oCodProceso;
        }

        /// <summary>
        /// Fills TablaSentencia with the CodConceptoGrupo and CodTablaAjuste of the method
        /// (SentenciaMetodo_TCL) attached to one sentencia of a vinculación.
        /// </summary>
        public void CargarDatosSentencia(decimal NumVinculacion, string CodSentencia)
        {
            IDbCommand cmdBD;
            using (IDbConnection cnConsultasBD = Motor.CrearConnection())
            using (cmdBD = Motor.CrearCommand(cnConsultasBD))
            {
                cmdBD.CommandText = "SELECT sm.CodConceptoGrupo, sm.CodTablaAjuste FROM Sentencia_TCL s, SentenciaMetodo_TCL sm WHERE sm.CodSentenciaMetodo = s.CodSentenciaMetodo AND s.NumVinculacion =" + Motor.CrearParam(cmdBD, "NumVinculacion", NumVinculacion) + " AND s.CodSentencia =" + Motor.CrearParam(cmdBD, "CodSentencia", CodSentencia);
                Motor.CargarDatos(TablaSentencia, cmdBD);
            }
        }

        /// <summary>
        /// Inserta la correccion de los intereses de cesantias para aumentar su valor segun la tabla de ajustes
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodNomina"></param>
        /// <param name="CadenaTipoConcepto">Tipos de concepto del pago de intereses de cesantias</param>
        /// <returns>Numero de registros insertados</returns>
        public int AplicarCorreccionIntereses(decimal NumVinculacion, string CodNomina, string CadenaTipoConcepto, DateTime FechaFin, decimal CodTablaAjuste)
        {
            int iRetorno;
            using (IDbConnection cnConsultasBD = Motor.CrearConnection())
            using (IDbCommand cmdBD = Motor.CrearCommand(cnConsultasBD))
            {
                // Re-inserts into _tablaLiquidacion each matching row of the same table, with 'CI'
                // in the column between VINCULACIONDET and TIPOCONCEPTO. VALOR and VALORINI are
                // scaled by ff.Factor / f.Factor, where ff is the adjustment row for FechaFin's
                // year and month and f is the row for the source row's own Fecha. With ff 1.10, f
                // 1.00 and VALOR 1000, the new VALOR is 1100. A zero f.Factor is divided as 1.
                // Rows whose month has no adjustment row drop out of the join. There is no column
                // list, so the SELECT order must match the table's columns.
                cmdBD.CommandText = "INSERT INTO " + _tablaLiquidacion + " SELECT NUMVINCULACION, CODCONCEPTO,"
                    + " FECHA, CODPROCEDENCIA, CODNOMINA, SECUENCIA, CODEMPLEADO, VINCULACIONDET, 'CI',"
                    + " TIPOCONCEPTO, CODPROCESO, VALOR * (ff.Factor / CASE f.Factor WHEN 0 THEN 1 ELSE f.Factor END), VALORINI * (ff.Factor / CASE f.Factor WHEN 0 THEN 1 ELSE f.Factor END), FECHANOMINA, FECHAINI, ESTADO,"
                    + " CODTERCERO, CODTERCEROANT, VALORNOVOCASIONAL, VALORNOVPERIODICA, REFERENCIANOVEDAD, VALORTOTAL,"
                    + " VALORACUMULADO, CTADEBITO, CTACREDITO, VIGENCIA, NUMCERTIFICADO, NUMCOMPROMISO, NUMORDEN, CODUNIDAD, CODRECURSO, CODGASTO, VALORBASE, NOMINAREF, SECUENCIAREF,"
                    + " CLAVELIQUIDACION, FECHALIQUIDACION, USUARIO, SECUENCIANOVPERIODICA, SECUENCIANOVOCASIONAL, CODCENTROCOSTO, CODESQUEMA, CODPRESUPUESTOTIPO"
                    + " FROM " + _tablaLiquidacion + ", TablaAjusteDet_TCL ff, TablaAjusteDet_TCL f"
                    + " WHERE CodNomina = " + Motor.CrearParam(cmdBD, "CodNomina", CodNomina)
                    + " AND NumVinculacion = " + Motor.CrearParam(cmdBD, "NumVinculacion", NumVinculacion)
                    + " AND TipoConcepto IN (" + ParametrosLista(cmdBD, "TipoConcepto", CadenaTipoConcepto) + ")"
                    + " AND ff.CodTablaAjuste = " + Motor.CrearParam(cmdBD, "CodTablaAjuste", CodTablaAjuste)
                    + " AND " + Motor.Sql.Year(Motor.Sql.Fecha(FechaFin)) + " = ff.Periodo "
                    + " AND " + Motor.Sql.Month(Motor.Sql.Fecha(FechaFin)) + " = ff.Mes "
                    + " AND f.CodTablaAjuste = ff.CodTablaAjuste "
                    + " AND " + Motor.Sql.Year("Fecha") + " = f.Periodo "
                    + " AND " + Motor.Sql.Month("Fecha") + " = f.Mes";
                // The return value is what Motor.EjecutarNoQuery reports for the INSERT, which the
                // summary describes as the number of rows inserted.
                iRetorno = Motor.EjecutarNoQuery(cmdBD);
            }
            return iRetorno;
        }

        public void CargarProcesosAdicionales(decimal CodEsquema)
        {
            IDbCommand cmdBD;
            using (IDbConnection cnConsultasBD = Motor.CrearConnection())
            using (cmdBD = Motor.CrearCommand(cnConsultasBD))
            {
                // The link table must match both CodProcesoAdicional and CodProceso, so a process
                // is returned only when that exact pair is assigned to the scheme. The selected
                // rows fill TablaProcesoAdicional.
                cmdBD.CommandText = "SELECT pa.CodProceso, pa.MesCorte, pa.DiaCorte, pa.MesLiquidacion, pa.DiaLiquidacion, pa.CodConceptoGrupo FROM ProcesoAdicional_TCL pa, ProcesoAdicionalXEsquema_TCL pe WHERE pa.CodProcesoAdicional = pe.CodProcesoAdicional AND pa.CodProceso = pe.CodProceso AND pe.CodEsquema = " + Motor.CrearParam(cmdBD, "CodEsquema", CodEsquema);
                Motor.CargarDatos(TablaProcesoAdicional, cmdBD);
            }
        }

        /// <summary>
        /// Fills TablaNovPeriodicaDias30 with periodic novelties of the vinculación in
        /// dNumVinculacion. Each must belong to the concept group in sFormulacionCodConceptoGrupo,
        /// have FuncionNovedad 'D', a non-zero VALOR and an Estado listed in Estados, and overlap
        /// [FechaIni, FechaFin]. A null FECHAFIN counts as open-ended. The optional arguments add
        /// further filters on linked vacations and on concepts of type 'D'.
        /// </summary>
        public void CargarNovPeriodicaDias30(string Estados, DateTime FechaIni, DateTime FechaFin, bool bVacsIndep, DateTime? fechaValidar = null, DataTable fechasVacacionesAnticipadas = null)
        {
            IDbCommand cmdBD;
            using (IDbConnection cnConsultasBD = Motor.CrearConnection())
            using (cmdBD = Motor.CrearCommand(cnConsultasBD))
            {
                cmdBD.CommandText = @"
                        SELECT
                                N.CODCONCEPTO,
                                N.VALOR,
                                N.FECHAINI,
                                N.FECHAFIN,
                                N.SECUENCIANOVPERIODICA
                        FROM NOVPERIODICA_TCL N
                        INNER JOIN CONCEPTOGRUPODET_TCL CG ON N.CODCONCEPTO = CG.CODCONCEPTO
                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = N.CODCONCEPTO
                        LEFT JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION = N.NUMVINCULACION AND
                                                                N.ORIGEN = 3 AND
                                                                VT.PROCESO = N.DETORIGEN
                        WHERE N.NUMVINCULACION = " + Motor.CrearParam(cmdBD, "NumVinculacion") + @"
                                AND CG.CODCONCEPTOGRUPO = " + Motor.CrearParam(cmdBD, "CodConceptoGrupo") + @"
                                AND N.FECHAINI <= " + Motor.CrearParam(cmdBD, "FechaFin", DbType.Date) + @"
                                AND (N.FECHAFIN >= " + Motor.CrearParam(cmdBD, "FechaIni", DbType.Date) + @" OR N.FECHAFIN IS null)
                                AND N.ESTADO IN (" + ParametrosLista(cmdBD, "Estados", Estados) + @")
                                AND C.FUNCIONNOVEDAD IN ('D')
                                AND N.VALOR != 0";

                // The LEFT JOIN leaves VT columns null when a novelty is not linked to taken
                // vacations, so such novelties pass in both branches. For linked ones, bVacsIndep
                // keeps only those with DESLIGAR 'S', and otherwise keeps only those with DESLIGAR
                // null or 'N'.
                if (bVacsIndep)
                {
                    cmdBD.CommandText += @"
								AND (VT.PROCESO IS NULL OR (VT.PROCESO IS NOT NULL AND VT.DESLIGAR IS NOT NULL AND VT.DESLIGAR = 'S'))";
                }
                else
                {
                    cmdBD.CommandText += @"
								  AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";
                }

                // When a date is given, concepts of TIPOCONCEPTO 'D' are kept only if they are
                // open-ended or end after that date. Concepts of other types are unaffected.
                if (fechaValidar != null)
                {
                    cmdBD.CommandText += @"
                            AND (C.TIPOCONCEPTO <> 'D' OR (N.FECHAFIN IS NULL OR N.FECHAFIN > " + Motor.Sql.Fecha(fechaValidar.Value) + "))";
                }

                // Each row adds an ANDed clause, so a linked vacation must avoid every listed span
                // to be kept. A span runs from the row's FECHAINI to its FECHA, and no overlap
                // means VT.FECHAINI is after FECHA or VT.FECHAFIN is before FECHAINI. Both columns
                // must hold DateTime values, because DBNull throws at the cast.
                if (fechasVacacionesAnticipadas != null && fechasVacacionesAnticipadas.Rows.Count > 0)
                {
                    for (int i = 0; i < fechasVacacionesAnticipadas.Rows.Count; i++)
                    {
                        DataRow row = fechasVacacionesAnticipadas.Rows[i];
                        cmdBD.CommandText += @"
                                AND (VT.PROCESO IS NULL OR (VT.PROCESO IS NOT NULL AND (VT.FECHAINI > " + Motor.Sql.Fecha((DateTime)row["FECHA"]) + " OR VT.FECHAFIN < " + Motor.Sql.Fecha((DateTime)row["FECHAINI"]) + ")))";
                    }
                }

                // The parameters were created without values while the text was built, with the
                // two dates typed as DbType.Date, and they are filled here just before loading.
                Motor.ValorParam(cmdBD, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(cmdBD, "CodConceptoGrupo", sFormulacionCodConceptoGrupo);
                Motor.ValorParam(cmdBD, "FechaIni", FechaIni);
                Motor.ValorParam(cmdBD, "FechaFin", FechaFin);
                Motor.CargarDatos(TablaNovPeriodicaDias30, cmdBD);
            }
        }

        /// <summary>
        /// This overload selects by scheme instead of concept group. It keeps concepts used by a
        /// formula in any formula group of the scheme with TipoRetAct 'R' or 'L'. It adds no
        /// vacation, date-validation or non-zero VALOR filters, and it runs on the shared cnBD.
        /// </summary>
        public void CargarNovPeriodicaDias30(string Estados, DateTime FechaIni, DateTime FechaFin, decimal CodEsquema)
        {
            IDbCommand cmdBD;
            using (cmdBD = Motor.CrearCommand(cnBD))
            {
                cmdBD.CommandText = "SELECT np.CodConcepto, np.Valor, np.FechaIni, np.FechaFin FROM NovPeriodica_TCL np, Concepto_TCL c WHERE c.CodConcepto = np.CodConcepto AND EXISTS (  SELECT 'X' FROM Formula_TCL f, EsquemaFormulaGrupo_TCL efg  WHERE f.CodFormulaGrupo = efg.CodFormulaGrupo  AND f.CodConcepto = np.CodConcepto  AND efg.CodEsquema = " + Motor.CrearParam(cmdBD, "CodEsquema") + "  AND f.TipoRetAct IN ('R', 'L') ) AND np.NumVinculacion = " + Motor.CrearParam(cmdBD, "NumVinculacion") + " AND np.FechaIni <=" + Motor.CrearParam(cmdBD, "FechaFin", DbType.Date) + " AND (np.FechaFin >=" + Motor.CrearParam(cmdBD, "FechaIni", DbType.Date) + " OR np.FechaFin IS NULL) AND np.Estado IN (" + ParametrosLista(cmdBD, "Estados", Estados) + ") AND c.FuncionNovedad IN ('D')";
                Motor.ValorParam(cmdBD, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(cmdBD, "CodEsquema", CodEsquema);
                Motor.ValorParam(cmdBD, "FechaIni", FechaIni);
                Motor.ValorParam(cmdBD, "FechaFin", FechaFin);
                Motor.CargarDatos(TablaNovPeriodicaDias30, cmdBD);
            }
        }

        /// <summary>
        /// Reads the CodCalendario of the vinculación in dNumVinculacion. 0 is passed to
        /// LeerEscalar as the fallback value, and the result is parsed back through its string
        /// form.
        /// </summary>
        public decimal CodCalendarioVinculacion()
        {
            IDbCommand cmdBD;
            using (cmdBD = Motor.CrearCommand(cnBD))
            {
                cmdBD.CommandText = "SELECT CodCalendario FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(cmdBD, "NumVinculacion", dNumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(cmdBD, 0).ToString());
            }
        }

        /// <summary>
        /// Columna is written into the select list as text, because a column name cannot be a
        /// parameter. It must therefore name a column of VariableEsquema_TCL. Rows tied to the
        /// scheme and rows with a null CodEsquema both qualify, as do rows with FechaFin in the
        /// range or null. The query has no ORDER BY, so it does not decide which of several matches
        /// supplies the value. "0" is the fallback, which parses to 0.
        /// </summary>
        public decimal VariableEsquemaColumna(string CodVariable, string Columna, decimal CodEsquema, DateTime FechaIni, DateTime FechaFin)
        {
            IDbCommand cmdBD;
            using (cmdBD = Motor.CrearCommand(cnBD))
            {
                cmdBD.CommandText = "SELECT ve." + Columna + " FROM VariableEsquema_TCL ve WHERE ve.CodVariable = " + Motor.CrearParam(cmdBD, "CodVariable", CodVariable) + " AND (ve.CodEsquema = " + Motor.CrearParam(cmdBD, "CodEsquema", CodEsquema) + " OR ve.CodEsquema IS NULL) AND ((ve.FechaFin BETWEEN " + Motor.CrearParam(cmdBD, "FechaIni", DbType.DateTime) + " AND " + Motor.CrearParam(cmdBD, "FechaFin", DbType.DateTime) + ") OR ve.fechafin IS NULL)";
                Motor.ValorParam(cmdBD, "FechaIni", FechaIni);
                Motor.ValorParam(cmdBD, "FechaFin", FechaFin);
                return decimal.Parse(Motor.LeerEscalar(cmdBD, "0").ToString());
            }
        }

        /// <summary>
        /// Reads Dias for a frequency code. When no row is found, the DBNull fallback leads to an
        /// ApplicationException. A found value is unboxed as decimal, so the provider must return
        /// that type.
        /// </summary>
        public decimal DiasFrecuencia(decimal CodFrecuencia)
        {
            IDbCommand cmdBD;
            object oDias;
            using (cmdBD = Motor.CrearCommand(cnBD))
            {
                cmdBD.CommandText = "SELECT Dias FROM Frecuencia_TCL WHERE CodFrecuencia = " + Motor.CrearParam(cmdBD, "CodFrecuencia", CodFrecuencia);
                oDias = Motor.LeerEscalar(cmdBD, DBNull.Value);
            }

            if (oDias != DBNull.Value)
                return (decimal)(oDias);
            else
                throw (new ApplicationException("La frecuencia dada para tomar el ultimo dia en liquidaciones definitivas anticipadas NO existe"));
        }
        #endregion
    }
}
