/*
 * Loads an employee's published payroll settlements into typed datasets, and reads or updates
 * single values tied to one settlement (nomina plus vinculacion). CargarLiquidacionesEmpleado
 * fills dsLiquidacionesPublicadas with the published nomina/vinculacion pairs. The properties at
 * the end expose that table and the names of its text and value columns. CargarLiquidacion then
 * fills dsDatosEmpleado with the employee header and dsLiquidacion with the concept lines for one
 * chosen pair. The three datasets are created once in the constructor and reused by every load.
 * The other methods each create their own connection and run one scalar query or one update on
 * LIQUIDACIONBASE_TCL.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;

namespace EvbeLio.EL.BD
{
    public class ConsultaLiquidacionBD : BaseBD
    {
        #region defincion de atributos

        /// <summary>
        /// Filled by CargarLiquidacionesEmpleado into its "Liquidaciones" table.
        /// </summary>
        public LiquidacionesPublicadasDs dsLiquidacionesPublicadas;
        /// <summary>
        /// Filled by CargarLiquidacion into its "DatosEmpleado" table.
        /// </summary>
        public DatosEmpleadoDs dsDatosEmpleado;
        /// <summary>
        /// Filled by CargarLiquidacion into its "Liquidacion" table, one row per concept line.
        /// </summary>
        public LiquidacionDs dsLiquidacion;

        #endregion
        #region constructores

        public ConsultaLiquidacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsLiquidacionesPublicadas = new LiquidacionesPublicadasDs();
            dsDatosEmpleado = new DatosEmpleadoDs();
            dsLiquidacion = new LiquidacionDs();
        }

        #endregion
        #region metodos publicos

        // metodo para el cargue de la liquidacion
        public void CargarLiquidacion(string Nomina, decimal CodEmpleado, decimal NumVinculacion,string ConceptosCupoDisponible)
        {
            // Both queries below share this single opened connection.
            using (IDbConnection cn = Motor.CrearConnection())
            {
                cn.Open();

                using (IDbCommand cmd = Motor.CrearCommand(cn))
                {
                    IDbDataAdapter da = Motor.CrearDataAdapter(cmd);

                    // Wraps the DatosEmpleado_VEL row in derived table t and adds four computed
                    // columns. The two grade alternate codes come from GRADO_TPP. ESINSOLVENTE is
                    // 'X' when a LIQUIDACION_TCL row exists for the concept returned by
                    // CONFIGURACION_FRH(6557). CupoDisponible sums VALOR over the concepts in
                    // ConceptosCupoDisponible. Nomina is registered three times under different
                    // parameter names because each placeholder is its own parameter.
                    // ConceptosCupoDisponible is inserted verbatim inside IN(...), so it must
                    // already be a SQL list. The scalar subqueries must match at most one row
                    // each.
                    cmd.CommandText = " select t.*, (SELECT G.CODALTERNO FROM GRADO_TPP G WHERE G.CODGRADO = t.GRADO) AS CODALTERNOGRADO, " +
                                            @" (SELECT G.CODALTERNO FROM GRADO_TPP G WHERE G.CODGRADO = t.GRADOENCARGO) AS CODALTERNOGRADOENCARGO,
                        (SELECT 'X' FROM LIQUIDACION_TCL WHERE NUMVINCULACION=t.NUMVINCULACION AND CODCONCEPTO=" + Motor.Sql.Owner()+ "CONFIGURACION_FRH(6557) AND CODNOMINA = " + Motor.CrearParam(cmd, "NominaInsolvente", Nomina) + @" ) AS ESINSOLVENTE
                        from (SELECT CodEmpleado,Empleado,NumVinculacion,CentroCosto,Dependencia,Cargo,Esquema,Documento,Basico,BasicoEncargo,Empresa,NitEmpresa,FechaIni,FechaFin,MensajePrLiq,MensajeBsLiq,Banco,NumCuenta,Grado,CargoEmpresa,GradoEncargo,Novedades,Fondos,DependenciaEncargo,codempresacontinuidad,continuidadfecha,nivelcontratacion,CentroCostoEncargo,
                        (SELECT SUM(VALOR) FROM LIQUIDACION_TCL WHERE CODNOMINA = " + Motor.CrearParam(cmd, "NominaCupo", Nomina) + " AND NUMVINCULACION = " + NumVinculacion.ToString() + " AND CodConcepto IN(" + ConceptosCupoDisponible + @")) CupoDisponible " + 
                        " from DatosEmpleado_VEL where CodNomina=" + Motor.CrearParam(cmd, "Nomina", Nomina) + " and NumVinculacion=" + NumVinculacion.ToString() + ") t";
                        
                    // The result lands in the "DatosEmpleado" table.
                    Motor.CargarDatos(dsDatosEmpleado, da, "DatosEmpleado");
                }

                using (IDbCommand cmd = Motor.CrearCommand(cn))
                {
                    IDbDataAdapter da = Motor.CrearDataAdapter(cmd);

                    // Unidades sums ValorBase (NULL counted as 0) over the concept's base concepts
                    // of type 'N'. CONCEPTO appends a space to the concept name and, for entries
                    // listed under alias COMPAGCONPORC, the mapped NOVPERIODICA_TCL value rounded
                    // to 2 decimals plus '%'. That novelty row must be valid on LB.FECHAINI. One
                    // with a NULL FECHAFIN applies whenever LB.FECHAINI is on or after its
                    // FECHAINI. DIAS sums the mapped output concept for entries listed under
                    // COMPAGCONDIAS. Concepts in collection CONCEPNO are excluded.
                    cmd.CommandText = "SELECT lvel.CodConcepto, lvel.MostrarCuotas, lvel.Cuotas, " +
                            "lvel.TerceroSigla, lvel.Ingresos, lvel.Egresos  , " +
                            Motor.Sql.TruncNumeric2("(Select SUM(Case When L.ValorBase is null then 0 else L.ValorBase end) ValorBase " +
                            " FROM Liquidacion_TCL L " +
                            " Inner Join Concepto_TCL Con On Con.CodConcepto = L.CodConceptoBase " +
                            " WHERE L.CodNomina = lvel.CodNomina And L.NumVinculacion = lvel.NumVinculacion And L.CodConcepto = lvel.CodConcepto and Con.TipoConcepto = 'N' )") + " Unidades, " +
                            Motor.Sql.Owner() + "CONCAT(lvel.CONCEPTO," + Motor.Sql.Owner() + "CONCAT(' ',(CASE WHEN lvel.CODCONCEPTO=" +
                                     "(SELECT AN.CODENTRADA FROM ALIASNUMERODET_TH AN WHERE AN.CODENTRADA=lvel.CODCONCEPTO AND AN.CODALIASNUMERO='COMPAGCONPORC')" +
                                     "THEN " +
                                         "( CASE WHEN " +
                                                 "(SELECT NV2.VALOR FROM NOVPERIODICA_TCL NV2 WHERE NV2.NUMVINCULACION=lvel.NUMVINCULACION AND " +
                                                 "(LB.FECHAINI BETWEEN NV2.FECHAINI AND NV2.FECHAFIN OR (LB.FECHAINI >=NV2.FECHAINI AND NV2.FECHAFIN IS NULL)) AND NV2.CODCONCEPTO=" +
                                                 "(SELECT AN.CODSALIDA FROM ALIASNUMERODET_TH AN WHERE AN.CODENTRADA=lvel.CODCONCEPTO AND AN.CODALIASNUMERO='COMPAGCONPORC')" +
                                                 " ) IS NOT NULL THEN " + Motor.Sql.Owner() + "CONCAT(" + Motor.Sql.TruncNumeric2("ROUND((SELECT NV2.VALOR FROM NOVPERIODICA_TCL NV2 WHERE NV2.NUMVINCULACION=lvel.NUMVINCULACION AND " +
                                                 "(LB.FECHAINI BETWEEN NV2.FECHAINI AND NV2.FECHAFIN OR (LB.FECHAINI >=NV2.FECHAINI AND NV2.FECHAFIN IS NULL)) AND NV2.CODCONCEPTO=" +
                                                 "(SELECT AN.CODSALIDA FROM ALIASNUMERODET_TH AN WHERE AN.CODENTRADA=lvel.CODCONCEPTO AND AN.CODALIASNUMERO='COMPAGCONPORC')" +
                                                 " ),2)") + ",'%') ELSE NULL END)ELSE NULL END))) " +
                            "CONCEPTO,(" +
                                            "CASE WHEN lvel.CODCONCEPTO=(SELECT AN.CODENTRADA FROM ALIASNUMERODET_TH AN WHERE AN.CODENTRADA=lvel.CODCONCEPTO AND AN.CODALIASNUMERO='COMPAGCONDIAS') THEN " +
                                               "(SELECT SUM(L2.VALOR) FROM LIQUIDACION_TCL L2 WHERE L2.CODNOMINA=lvel.CODNOMINA AND L2.NUMVINCULACION=lvel.NUMVINCULACION AND L2.CODCONCEPTO=" +
                                               "(SELECT AN.CODSALIDA FROM ALIASNUMERODET_TH AN WHERE AN.CODENTRADA=lvel.CODCONCEPTO AND AN.CODALIASNUMERO='COMPAGCONDIAS')" +
                                               " ) ELSE NULL END) DIAS  " +
                            " FROM Liquidacion_VEL lvel INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.CODNOMINA=lvel.CodNomina AND LB.NUMVINCULACION=lvel.NUMVINCULACION" +
                            " WHERE lvel.CodNomina = " + Motor.CrearParam(cmd, "Nomina", Nomina) +
                            " AND lvel.NumVinculacion = " + NumVinculacion.ToString() +
                            " AND lvel.codconcepto NOT IN (SELECT CodConcepto FROM ColeccionConcepto_TCL WHERE CodColeccion = 'CONCEPNO') ORDER BY lvel.Orden, lvel.Concepto";
                            

                    // Each row is one concept line, ordered by Orden and then by concept name.
                    Motor.CargarDatos(dsLiquidacion, da, "Liquidacion");
                }
            }
        }

        // metodo que carga las liquidaciones del empleado segun sus credenciales
        public void CargarLiquidacionesEmpleado(string Periodo, decimal CodEmpleado, String Metodo)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                cn.Open();

                using (IDbCommand cmd = Motor.CrearCommand(cn))
                {
                    IDbDataAdapter da = Motor.CrearDataAdapter(cmd);

                    // Restricts results to published processes (Publicar = 'S') whose CodNomina
                    // begins with Periodo. With Metodo "D" and configuration 6478 set to "S" ("N"
                    // when not configured), it includes every employee code sharing CodEmpleado's
                    // document number. Otherwise it uses only CodEmpleado. Either branch creates
                    // the CodEmpleado placeholder exactly once, without a value.
                    cmd.CommandText = "SELECT\r\n" +
                                    "pl.CodNomina,\r\n" +
                                    "pl.Nomina,\r\n" +
                                    "v.NumVinculacion,\r\n" +
                                    "v.Vinculacion,\r\n" +
                                    "LB.CODPETICION\r\n" +
                                    "FROM ProcesoLiquidacion_TCL pl\r\n" +
                                    "INNER JOIN LiquidacionBase_TCL lb ON pl.CodNomina = lb.CodNomina\r\n" +
                                    "INNER JOIN Vinculacion_VIPP v ON v.NumVinculacion = lb.NumVinculacion\r\n" +
                                    "WHERE pl.Publicar = 'S' \r\n" +
                                    "AND lb.CodNomina LIKE " + Motor.CrearParam(cmd, "Periodo")  +
                                    ((Metodo == "D" && Motor.LeerConfiguracion(6478,"N") == "S") ? " AND v.CodEmpleado in (Select Codempleado from Empleado_tpp where NumDocumento = (Select Numdocumento from empleado_tpp where codempleado = " + Motor.CrearParam(cmd, "CodEmpleado") + "))" : " AND v.CodEmpleado = " + Motor.CrearParam(cmd, "CodEmpleado")) + @"
                    ORDER BY pl.CodNomina, v.NumVinculacion";

                    // Values are assigned only after CommandText is built, because the
                    // placeholders above were created without them.
                    Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado);
                    // The appended "%" makes LIKE a prefix match, so Periodo "P1" matches every
                    // CodNomina starting with P1.
                    Motor.ValorParam(cmd,"Periodo", Periodo + "%");

                    Motor.CargarDatos(dsLiquidacionesPublicadas, da, "Liquidaciones");
                }
            }
        }

        //metodo que trae los dias laborados de la quincena
        public decimal DiasLaborados(string Nomina, decimal NumVinculacion)

        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))

                {
                    // The CASE keeps only 'DIASL' rows, so every other concept adds 0. Rows only
                    // count when their concept exists in concepto_tcl and has tipoconcepto 'N'.
                    cmd.CommandText = "Select SUM( case l.codconcepto  when 'DIASL'  THEN l.valor  ELSE 0  END) diaslab " +
                                     "  FROM vinculacion_tpp v, " +
                                     "  concepto_tcl c, " +
                                     "  liquidacion_tcl l " +
                                     "  WHERE CodNomina = " + Motor.CrearParam(cmd, "Nomina", Nomina) + " " +
                                     "AND v.NumVinculacion = " + NumVinculacion.ToString() +
                                     " AND v.NumVinculacion = l.NumVinculacion " +
                                     "AND c.codconcepto     = l.codconcepto " +
                                     "AND l.tipoconcepto IN ('N')";

                    // The scalar is converted through its text form. Empty text makes
                    // decimal.Parse throw FormatException.
                    return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                }
            }
        }

        //metodo que trae si el empleado maneja puntos
        public decimal ManejaPuntos(decimal CodEmpleado, DateTime dtFechaFinNomina)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))

                {
                    // Counts points of type 'S' that are not pending and were applied on or before
                    // dtFechaFinNomina. They are counted only when the employee has VinculacionDet
                    // rows with TipoReg 2 and ManejaPuntos 'S'. The result is a sum despite the
                    // method's yes/no-sounding name.
                    cmd.CommandText = "SELECT SUM(Puntos) Puntos " +
                                     " FROM PuntoEmpleado_TPP P , VinculacionDet_TPP VD " +
                                     " WHERE P.CodEmpleado = " + CodEmpleado.ToString() +
                                     " AND VD.CodEmpleado = P.CodEmpleado " +
                                     " AND VD.TipoReg = 2 " +
                                     " AND VD.ManejaPuntos = 'S'  " +
                                     " AND P.TipoPunto ='S' " +
                                     " AND P.Pendiente ='N' " +
                                     " AND P.FechaAplicacion <= " + Motor.Sql.Fecha(dtFechaFinNomina);
                    return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                }
            }
        }

        //metodo que trae las unidades del valor base de un concepto cuando este es un porcentaje
        public decimal NumeroUnidadesValorBase(string Nomina, decimal NumVinculacion, string CodConcepto)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))

                {
                    // Sums ValorBase across every row for this nomina, vinculacion and concept.
                    // All three placeholders are created empty and filled below.
                    cmd.CommandText = "Select SUM(L.ValorBase) ValorBase " +
                                        " FROM Liquidacion_TCL L " +
                                        " WHERE " +
                                        " L.CodNomina = " + Motor.CrearParam(cmd , "Nomina") +
                                        " AND L.NumVinculacion = " + Motor.CrearParam(cmd , "NumVinculacion") +
                                        " AND L.CodConcepto = " + Motor.CrearParam(cmd , "CodConcepto");

                    Motor.ValorParam(cmd, "Nomina", Nomina);
                    Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
                    Motor.ValorParam(cmd, "CodConcepto",CodConcepto);

                    return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                }
            }
        }

        // metodo que actualiza en la liquidacion el campo de codpeticion con el que fue ligado en siicar para que luego
        // no se le vuela a crear uno nuevo cualvez que entre a visualizar la liquidación
        public void ActualizarLiquidacionBase(String CodNomina, string CodPeticion, string NumVinculacion)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))

                {
                    // All three values are parameters. NumVinculacion arrives as a string here,
                    // unlike the decimal used by the load methods.
                    cmd.CommandText = "UPDATE LIQUIDACIONBASE_TCL SET CODPETICION=" + Motor.CrearParam(cmd, "CODPETICION", CodPeticion) + " WHERE CODNOMINA=" + Motor.CrearParam(cmd, "CODNOMINA", CodNomina) + " AND NUMVINCULACION=" + Motor.CrearParam(cmd, "NUMVINCULACION", NumVinculacion);
                    Motor.EjecutarNoQuery(cmd);
                }
            }
        }

        // metodo que actualiza en la liquidacion el campo de codpeticioncomprobante con el que fue ligado en siicar comoel correo ya fue enviado
        // y no se le vuelve a enviar nuevamente cualvez que entre a visualizar la liquidación
        public void ActualizarLiquidacionBaseComprobante(String CodNomina, string CodPeticion, string NumVinculacion)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))

                {
                    // Same shape as ActualizarLiquidacionBase, but writes CODPETICIONCOMPROBANTE,
                    // so the two request codes are stored independently.
                    cmd.CommandText = "UPDATE LIQUIDACIONBASE_TCL SET CODPETICIONCOMPROBANTE=" + Motor.CrearParam(cmd, "CODPETICIONCOMPROBANTE", CodPeticion) + " WHERE CODNOMINA=" + Motor.CrearParam(cmd, "CODNOMINA", CodNomina) + " AND NUMVINCULACION=" + Motor.CrearParam(cmd, "NUMVINCULACION", NumVinculacion);
                    Motor.EjecutarNoQuery(cmd);
                }
            }
        }

        /// <summary>
        /// Returns the CODSITUACIONLABORAL of the VinculacionDet row the settlement base points to.
        /// The join on both NUMVINCULACION and VINCULACIONDET picks the detail recorded for that
        /// settlement rather than any detail of the vinculacion.
        /// </summary>
        public string SituacionLaboral(string codNomina, decimal numVinculacion)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))

                {
                    cmd.CommandText = "SELECT CODSITUACIONLABORAL " +
                                        " FROM LIQUIDACIONBASE_TCL LB JOIN VINCULACIONDET_TPP VD ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET " +
                                        " WHERE LB.CODNomina = " + Motor.CrearParam(cmd, "Nomina") +
                                        " AND LB.NumVinculacion = " + Motor.CrearParam(cmd, "NumVinculacion");

                    Motor.ValorParam(cmd, "Nomina", codNomina);
                    Motor.ValorParam(cmd, "NumVinculacion", numVinculacion);

                    return Motor.LeerEscalar(cmd, 0).ToString();
                }
            }
        }

        #endregion
        #region propiedades

        /// <summary>
        /// Only holds rows after CargarLiquidacionesEmpleado has run.
        /// </summary>
        public DataTable DataSourceLiquidaciones
        {
            get
            {
                return dsLiquidacionesPublicadas.Tables["Liquidaciones"];
            }
        }

        /// <summary>
        /// This and the next three properties return column names selected by the
        /// CargarLiquidacionesEmpleado query. Renaming a column there requires changing the
        /// matching property.
        /// </summary>
        public string DataTextFieldLiquidaciones
        {
            get
            {
                return "Nomina";
            }
        }

        public string DataValueFieldLiquidaciones
        {
            get
            {
                return "CodNomina";
            }
        }

        /// <summary>
        /// Vinculacion and NumVinculacion describe the vinculacion side of each published row.
        /// </summary>
        public string DataTextFieldVinculaciones
        {
            get
            {
                return "Vinculacion";
            }
        }

        public string DataValueFieldVinculaciones
        {
            get
            {
                return "NumVinculacion";
            }
        }

        #endregion

    }
}
