/*
 * Produces a semicolon-separated payroll file with one line of summed amounts per period, driven
 * by a request whose parameters arrive as XML. Inicializar must run first: it records the request
 * code, creates the request-state object, marks the request as in process and deserializes the
 * positional parameters that the query builders bind. Ejecutar then runs the grouped detail query
 * built by ObtenerDatosInforme, adds each row's amounts into running totals, writes a line
 * whenever the Periodo value changes and once more after the last row, and hands the finished file
 * to the report helper while updating the request state. PrepararSentenciaPivote, Pivote,
 * OrdinalColumna, ConstruirEncabezado and the two deduction-total methods form a separate path
 * that turns per-concept deduction sums into a table with one column per concept. That path shares
 * totalColDeduc and valorDeductiblesTotales with Ejecutar.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Inherits BaseBD, whose Motor member supplies the connections, commands, parameters and
    /// engine-specific SQL fragments used throughout, and implements IArchivosPLanos.
    /// </summary>
    public class KardexNominaConsolidado : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Runtime type name set in the constructor; used as the output file base name and, joined
        /// with the namespace, as the source text passed to EventoCatch on failure.
        /// </summary>
        private string sNombreClase = "";
        /// <summary>
        /// Two-character value cut from the namespace in the constructor and passed to EventoCatch
        /// as the module when a run is cancelled.
        /// </summary>
        private string sModulo = "";
        private string sEspacioNombres = "";
        /// <summary>
        /// Raw parameter XML as received by Inicializar; the query values are read from its
        /// deserialized form in oPeticionReporte.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Request code passed to every CambiarEstado call and to InsertarArchivoPlano, so the
        /// state updates and the stored file belong to the same request.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the output file is started and when it is inserted, so the two calls
        /// receive the same flag for one run.
        /// </summary>
        private bool bArchivoBase;



        /// <summary>
        /// Ejecutar opens its own connection in a local variable with this same name, which hides
        /// this field inside that method.
        /// </summary>
        public IDbConnection cnBD;
        public IDbConnection cnBD2;
        /// <summary>
        /// Created in Inicializar and null until then, so every CambiarEstado call in Ejecutar
        /// needs Inicializar to have run first.
        /// </summary>
        private EVROLIN.HG.BD.PeticionBD bdPeticion;
        /// <summary>
        /// Positional request parameters: 0 and 1 bound CodNomina, 2 feeds Esquemas, 3
        /// Procedencias, 4 CentroCosto, and 5 and 6 bound NumVinculacion.
        /// </summary>
        private EVROLIN.HG.Comun.PeticionReporte oPeticionReporte;
        /// <summary>
        /// Running deduction totals: one slot per pivot column after the key column, plus a final
        /// slot for the summed deductions of each row. Ejecutar reallocates it to totalColDeduc
        /// entries at the start, at each period change and at the end.
        /// </summary>
        private decimal[] valorDeductiblesTotales;
        /// <summary>
        /// Set by ConstruirEncabezado to the full pivot column count, key column included; it
        /// starts at 0, so until that method runs the arrays Ejecutar allocates are empty.
        /// </summary>
        private int totalColDeduc = 0;



        /// <summary>
        /// Passes the engine object to BaseBD and derives the class, namespace and module names
        /// used for file naming and error reporting.
        /// </summary>
        public KardexNominaConsolidado(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Takes the last two characters of the namespace. For example,
            // "EvbeLio.Rpt.CL" gives "CL". The namespace must have at least two
            // characters.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// Entry point that takes one object, ignores it and runs the same report as the
        /// parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Fills dcSel with the detail query and binds its seven parameters; it only prepares the
        /// command, and the caller opens the connection and executes it. Each result row is one
        /// NumVinculacion within one Periodo. Each amount column is the truncated sum of Valor
        /// times Signo over the concepts whose collection code matches that column, and zero for
        /// all others. For example, a concept in collection KARDSALBAS with Valor 2000000 and Signo
        /// -1 adds -2000000 to SalarioBasico and nothing to any other column.
        /// </summary>
        private void ObtenerDatosInforme(IDbCommand dcSel)
        {
            // Signed-amount expression pasted into the CASE branches, so each column applies the
            // concept's Signo to Valor before summing.
            string signo = "lq.Valor * cc.Signo";
            // ADO.NET reads CommandTimeout as seconds.
            dcSel.CommandTimeout = 1000;
            // Joins Liquidacion_TCL to Empleado_TPP, VinculacionDet_TPP, Vinculacion_TPP,
            // LiquidacionBase_TCL and ColeccionConcepto_TCL, keeps collections whose code starts
            // with KARD, and filters by Esquemas, Procedencias, a CentroCosto prefix and the
            // CodNomina and NumVinculacion ranges. Empresa_TPP is joined by a comma and restricted
            // to codempresa = 1. Rows are grouped by the employee columns plus NumVinculacion and
            // the Periodo expression, and are ordered by Periodo, which Ejecutar needs to detect
            // period changes. The basico column comes from VALORBASICOEXO_FPCL, called with the
            // schema prefix from Motor.Sql.Owner().
            dcSel.CommandText =
                @"SELECT lq.NUMVINCULACION," + Motor.Sql.SubStr2("lq.CODNOMINA", 0, 6) + @" Periodo,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDBONIFIC' then lq.Valor * cc.Signo ELSE 0 end       )") + @" BonifServicios, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDIASL' then " + signo + " ELSE 0 end      )") + @" DiasTrabajados, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDIASINC' then " + signo + " ELSE 0 end    )") + @" DiasIncapacidad, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDIASLIC' then " + signo + " ELSE 0 end    )") + @" DiasLicencia, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDSALBAS' then " + signo + " ELSE 0 end     )") + " SalarioBasico," + Motor.Sql.TruncNumeric2(Motor.Sql.Owner() + "VALORBASICOEXO_FPCL(max(vd.numvinculacion))") + @" basico,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDGASTREP' then " + signo + " ELSE 0 end    )") + @" ValorGastosRepresentacion,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDPRIMASAL' then " + signo + " ELSE 0 end   )") + @" PrimaTecnicaFactor,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDPRIMANSAL' then " + signo + " ELSE 0 end  )") + @" PrimaTecnicaNoFactor,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDPRIMCOOR' then " + signo + " ELSE 0 end   )") + @" PrimaCoordinacionSobresueldo, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDVALEXTRAS' then " + signo + " ELSE 0 end  )") + @" ValorHorasExtras,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDSUBALIM' then " + signo + " ELSE 0 end    )") + @" SubsidioAlimentacion,                        
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDINCALIC' then " + signo + " ELSE 0 end    )") + @" ValorIncapacidadLicencia, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDLICLUTO' then " + signo + " ELSE 0 end    )") + @" ValorLicenciaLuto, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDSUEVAC' then " + signo + " ELSE 0 end     )") + @" ValorSalarioVacaciones, 
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDINDEM' then " + signo + " ELSE 0 end      )") + @" ValorIndemnizacion,                        
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDPRIMVAC' then " + signo + " ELSE 0 end    )") + @" PrimaVacaciones,                         
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDBONREC' then " + signo + " ELSE 0 end     )") + @" ValorBonificacionRecreacion,                         
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDPRIMASERV' then " + signo + " ELSE 0 end  )") + @" PrimaServicios,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDPRIMNAV' then " + signo + " ELSE 0 end    )") + @" PrimaNavidad,  
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDINCEN' then " + signo + " ELSE 0 end      )") + @" ValorIncentivos,                         
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDOTROS' then " + signo + " ELSE 0 end      )") + @" Otros,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDTOTAL' then " + signo + " ELSE 0 end      )") + @" Total,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDCESAN' then " + signo + " ELSE 0 end      )") + @" Cesantias,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDAPRSLDEMP' then " + signo + " ELSE 0 end  )") + @" AporteSaludEmpleado,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDAPRPENEMP' then " + signo + " ELSE 0 end  )") + @" AportePensionEmpleado,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDAPRFNDSOL' then " + signo + " ELSE 0 end  )") + @" AporteFondoSolidaridad,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDRETE383' then " + signo + " ELSE 0 end    )") + @" RetencionArticulo383,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDRETE384' then " + signo + " ELSE 0 end    )") + @" RetencionArticulo384,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDAPRAFC' then " + signo + " ELSE 0 end     )") + @" AporteAFC,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDAPRPEN' then " + signo + " ELSE 0 end     )") + @" AportePensionVoluntaria,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDCOMPBANCOL' then " + signo + " ELSE 0 end)") + @" CompBancol,  
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDMINCOMUN' then " + signo + " ELSE 0 end  )") + @" MinComun,  
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDAHOMINCOM' then " + signo + " ELSE 0 end )") + @" AhorrosMinCom,  
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDAHOFODECOM' then " + signo + " ELSE 0 end)") + @" AhorroFodecom,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDOTROS' then " + signo + " ELSE 0 end     )") + @" OtrasDeducciones,
                         " + Motor.Sql.TruncNumeric2("SUM(CASE cc.codcoleccion WHEN 'KARDDTOTAL' then " + signo + " ELSE 0 end     )") + @" TotalDeducciones                        
                    FROM  Liquidacion_TCL lq
                        Inner Join Empleado_TPP em on lq.CodEmpleado = em.CodEmpleado
                        Inner Join Ciudad_TH ci on ci.CodCiudad = em.CodCiudadResidencia
                        Inner Join Departamento_TH d on d.CodDepartamento = ci.CodDepartamento   
                        Inner Join VinculacionDet_TPP vd on vd.NumVinculacion = lq.NumVinculacion AND vd.VinculacionDet = lq.VinculacionDet  
                        Inner Join CargoEmpresa_TPP car on vd.CodCargoEmpresa=car.CodCargoEmpresa
                        Inner Join Vinculacion_TPP v on vd.CodEmpleado= v.CodEmpleado And vd.NumVinculacion = v.NumVinculacion
                        Inner Join LiquidacionBase_TCL lb on lb.CodNomina = lq.CodNomina AND lb.NumVinculacion = lq.NumVinculacion AND lb.NumVinculacion = vd.NumVinculacion
                        Inner Join GrupoRiesgo_TPP gr on vd.CodGrupoRiesgo = gr.CodGrupoRiesgo
                        Inner Join ColeccionConcepto_TCL cc on lq.CodConcepto = cc.CodConcepto and lq.claseconcepto = cc.claseconcepto  
                        Inner Join Coleccion_TH c on c.codColeccion = cc.CodColeccion   
                        Inner Join Concepto_TCL con on lq.CodConcepto = con.CodConcepto       
                        Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = em.CodEmpleado and IAL.CodInfoAdicionalTipo ='DINCA',
                        Empresa_TPP emp 
                        Inner Join Pais_TH p1 on emp.CodPais = p1.CodPais
                    WHERE  emp.codempresa = 1                         
                        AND Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + ")" +
                        "  AND Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSel, "Procedencias") + ")" +
                        "  AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(dcSel, "CentroCosto") + " AND lq.CodNomina Between " + Motor.CrearParam(dcSel, "CodNominaIni") + " and " + Motor.CrearParam(dcSel, "CodNominaFin") +
                           " AND lq.NumVinculacion Between " + Motor.CrearParam(dcSel, "NumVinculacionIni") + " and " + Motor.CrearParam(dcSel, "NumVinculacionFin") +
                        @" 
                        AND cc.codcoleccion Like 'KARD%'
                     GROUP BY em.codtipodocumento, em.Numdocumento, em.Apellido1, em.Apellido2, em.Nombre1, em.Nombre2, em.Direccion, p1.Pais, d.Departamento, ci.Ciudad, 
                        em.Email, em.Telefono, em.Movil, IAL.Valor, gr.porcriesgo, vd.codarea, em.codempleado,lq.NUMVINCULACION," + Motor.Sql.SubStr2("lq.CODNOMINA", 0, 6) + @" 
                      Order by Periodo";

            // Each name given to ValorParam matches one passed to CrearParam while the text above
            // was built, and the values are taken by position from the deserialized request.
            Motor.ValorParam(dcSel, "CodNominaIni", oPeticionReporte.ResultadoParametro(0));
            // The end value is padded with 999999% so that payroll codes that begin with it, such
            // as 202401 followed by further digits, are not cut off by Between when compared as
            // text.
            Motor.ValorParam(dcSel, "CodNominaFin", oPeticionReporte.ResultadoParametro(1).ToString() + "999999%");
            Motor.ValorParam(dcSel, "Esquemas", oPeticionReporte.ResultadoParametro(2));
            Motor.ValorParam(dcSel, "Procedencias", oPeticionReporte.ResultadoParametro(3));
            // The appended % turns the cost-center value into a prefix for LIKE; an empty value
            // gives just %, which matches any non-null cost center.
            Motor.ValorParam(dcSel, "CentroCosto", $"{oPeticionReporte.ResultadoParametro(4)}{"%"}");
            Motor.ValorParam(dcSel, "NumVinculacionIni", oPeticionReporte.ResultadoParametro(5));
            Motor.ValorParam(dcSel, "NumVinculacionFin", oPeticionReporte.ResultadoParametro(6));

        }

        /// <summary>
        /// Builds the input Pivote expects. The first field is NumVinculacion and the Periodo
        /// expression joined by ':', the second is TipoConcepto and CodConcepto joined by ':', and
        /// the third is the plain sum of Valor, without Signo. For example, contract 1234, period
        /// 202401 and concept 500 give the key 1234:202401 and the column D:500. Only TipoConcepto
        /// 'D' is kept, so each pivot column name starts with D:, the prefix ConstruirEncabezado
        /// and the deduction-total methods test for. Order By 1 sorts by the combined key, which
        /// Pivote needs because it closes a row when the key changes.
        /// </summary>
        private void PrepararSentenciaPivote(IDbCommand dcSelPivote)
        {
            // Uses the same filters and parameters as ObtenerDatosInforme, except that the
            // collection code may contain KARD anywhere and NovOcasional_TCL is left-joined.
            dcSelPivote.CommandText =
                @"Select " + Motor.Sql.ConvChar("lq.NumVinculacion") + Motor.Sql.Concat() + "':' " + Motor.Sql.Concat() + Motor.Sql.SubStr2("lq.CODNOMINA", 0, 6) + @" PeriodoVin , lq.TipoConcepto " + Motor.Sql.Concat() + Motor.Sql.Cadena(":") + Motor.Sql.Concat() + @" lq.CodConcepto ColPiv, Sum(lq.Valor)
                                         From Liquidacion_TCL lq 
                                           Inner Join Empleado_TPP em on lq.CodEmpleado = em.CodEmpleado
                                          Inner Join Ciudad_TH ci on ci.CodCiudad = em.CodCiudadResidencia
                                          Inner Join Departamento_TH d on d.CodDepartamento = ci.CodDepartamento   
                                          Inner Join VinculacionDet_TPP vd on vd.NumVinculacion = lq.NumVinculacion AND vd.VinculacionDet = lq.VinculacionDet  
                                          Inner Join CargoEmpresa_TPP car on vd.CodCargoEmpresa=car.CodCargoEmpresa
                                          Inner Join Vinculacion_TPP v on vd.CodEmpleado= v.CodEmpleado And vd.NumVinculacion = v.NumVinculacion
                                          Inner Join LiquidacionBase_TCL lb on lb.CodNomina = lq.CodNomina AND lb.NumVinculacion = lq.NumVinculacion AND lb.NumVinculacion = vd.NumVinculacion
                                          Inner Join GrupoRiesgo_TPP gr on vd.CodGrupoRiesgo = gr.CodGrupoRiesgo
                                          Inner Join ColeccionConcepto_TCL cc on lq.CodConcepto = cc.CodConcepto and lq.claseconcepto = cc.claseconcepto  
                                          Inner Join Coleccion_TH c on c.codColeccion = cc.CodColeccion   
                                          Inner Join Concepto_TCL con on lq.CodConcepto = con.CodConcepto     
                                          Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = em.CodEmpleado and IAL.CodInfoAdicionalTipo ='DINCA'
                                          Left Join NovOcasional_TCL n on n.NumVinculacion = lq.NumVinculacion AND n.CodConcepto = lq.CodConcepto and n.ClaseConcepto = lq.ClaseConcepto and n.ClaseConcepto = 'VN' and n.fechaliquidacion between lq.fechaini and lq.fecha,
                                         Empresa_TPP emp 
                                          Inner Join Pais_TH p1 on emp.CodPais = p1.CodPais
                                         WHERE  emp.codempresa = 1   
                                            AND cc.CODCOLECCION like '%KARD%'                      
                                            AND Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSelPivote, "Esquemas") + ")" +
                                            "  AND Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSelPivote, "Procedencias") + ")" +
                                            "  AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(dcSelPivote, "CentroCosto") + " AND lq.CodNomina Between " + Motor.CrearParam(dcSelPivote, "CodNominaIni") + " and " + Motor.CrearParam(dcSelPivote, "CodNominaFin") +
                                           " AND lq.NumVinculacion Between " + Motor.CrearParam(dcSelPivote, "NumVinculacionIni") + " and " + Motor.CrearParam(dcSelPivote, "NumVinculacionFin") +
                                            @" And lq.TipoConcepto In ('D') Group By lq.NumVinculacion,lq.TipoConcepto,lq.CodConcepto," + Motor.Sql.SubStr2("lq.CODNOMINA", 0, 6) + @" 
                                             Order By 1";
            dcSelPivote.CommandTimeout = 1000;


            // Same positional mapping, range padding and cost-center prefix as in
            // ObtenerDatosInforme.
            Motor.ValorParam(dcSelPivote, "CodNominaIni", oPeticionReporte.ResultadoParametro(0));
            Motor.ValorParam(dcSelPivote, "CodNominaFin", oPeticionReporte.ResultadoParametro(1).ToString() + "999999%");
            Motor.ValorParam(dcSelPivote, "Esquemas", oPeticionReporte.ResultadoParametro(2));
            Motor.ValorParam(dcSelPivote, "Procedencias", oPeticionReporte.ResultadoParametro(3));
            Motor.ValorParam(dcSelPivote, "CentroCosto", $"{oPeticionReporte.ResultadoParametro(4)}{"%"}");
            Motor.ValorParam(dcSelPivote, "NumVinculacionIni", oPeticionReporte.ResultadoParametro(5));
            Motor.ValorParam(dcSelPivote, "NumVinculacionFin", oPeticionReporte.ResultadoParametro(6));
        }

        /// <summary>
        /// Metodo que convierte un dataset con columnas ordinarias
        /// en un datatable cuya primera columna es la primera columna
        /// y de ahi en adelante las filas de la columna ordinaria se convierten
        /// en columnas y se agrupan de acuerdo a la 1ra columna
        /// </summary>
        public DataTable Pivote(System.Data.IDataReader drDatos)
        {
            // Expects a reader whose first three fields are key, column name and decimal value,
            // sorted by key. Consecutive rows with the same key become one output row, each
            // distinct column name becomes a decimal column, and repeated key/column pairs are
            // summed. Example: (1234:202401, D:500, 10), (1234:202401, D:600, 5), (1235:202401,
            // D:500, 7) give a row 1234:202401 with D:500 = 10 and D:600 = 5, and a row
            // 1235:202401 with D:500 = 7 and D:600 = 0.
            DataTable dt = new DataTable("Pivote");
            DataRow drNueva = null;

            // Field positions in the reader: the row key, the name of the column to fill, and the
            // amount.
            const int c_columna = 0;
            const int c_fila = 1;
            const int c_valor = 2;

            string strColAnterior;
            // Starts empty so that the first key differs from it and a first row is created; a
            // first key that reads as an empty string would leave drNueva null.
            string strFilAnterior = "";
            decimal intValor;

            //esta es la columna fila            
            dt.Columns.Add(drDatos.GetName(c_columna), System.Type.GetType("System.String"));

            // An empty reader returns a table that holds only the key column and no rows.
            if (drDatos.Read())
            {
                strColAnterior = drDatos.GetValue(c_columna).ToString();

                bool blnTermina = false;
                // One pass per reader row. The next Read happens at the bottom of the loop, so the
                // upcoming key is known before the pending row is added.
                while (!blnTermina)
                {
                    //Si es la primera vez o es un nuevo grupo
                    if (strColAnterior != strFilAnterior)
                    {
                        // The row is only created here; it is added to the table at the bottom of
                        // the loop once the key changes.
                        drNueva = dt.NewRow();
                        drNueva[c_columna] = strColAnterior;
                    }

                    //si la columna no existe la crea
                    string nvaColumna = drDatos.GetValue(c_fila).ToString();
                    if (dt.Columns.Contains(nvaColumna) == false)
                    {
                        // The new column is appended and then moved into name order. The key
                        // column stays first because OrdinalColumna searches from position 1.
                        DataColumn nvaCol = dt.Columns.Add(nvaColumna, System.Type.GetType("System.Decimal"));
                        //Coloca la nueva columna en orden ascendente
                        nvaCol.SetOrdinal(OrdinalColumna(dt, 1, nvaColumna));

                        //Pone en 0 los valores de esta columna en todas las filas
                        nvaCol.DefaultValue = 0;
                        // The pending row was created before this column existed, so it is set to
                        // zero directly; without this the decimal cast on the addition below would
                        // meet DBNull instead of a number.
                        drNueva[nvaColumna] = 0;
                    }

                    // GetDecimal needs a non-null decimal field; the pivot query's Sum supplies
                    // that for each group.
                    intValor = (decimal)drDatos.GetDecimal(c_valor);
                    drNueva[nvaColumna] = (decimal)drNueva[nvaColumna] + intValor;

                    // strFilAnterior now holds the key just processed, while strColAnterior is
                    // moved ahead to the next key.
                    strFilAnterior = strColAnterior;

                    if (drDatos.Read())
                    {
                        strColAnterior = drDatos.GetValue(c_columna).ToString();
                    }
                    else
                    {
                        // An empty next key at the end of the data forces the comparison below to
                        // add the last pending row.
                        strColAnterior = "";
                        blnTermina = true;
                    }

                    // When the next row has the same key, the row is kept pending and the next
                    // value accumulates into it.
                    if (strColAnterior != strFilAnterior)
                    {
                        dt.Rows.Add(drNueva);
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Returns the first position from ColumnaInicio whose name compares greater than or equal
        /// to NuevaColumna under the culture-sensitive string.Compare. Because the new column is
        /// already in the table, the search stops on itself at the latest. Example: with columns
        /// Key, D:500, D:700 and the new D:600, D:500 compares lower and D:700 higher, so 2 is
        /// returned and D:600 moves between them.
        /// </summary>
        private int OrdinalColumna(DataTable dt, int ColumnaInicio, string NuevaColumna)
        {
            int i;
            for (i = ColumnaInicio; i < dt.Columns.Count; i++)
            {
                if (string.Compare(dt.Columns[i].ColumnName, NuevaColumna) >= 0) break;
            }

            return i;
        }

        /// <summary>
        /// Adds one pivot row's D: columns into the per-column running totals and adds the row's
        /// deduction sum into the last slot. The array parameter hides the field of the same name.
        /// Column i maps to slot i - 1, so a table with n columns uses slots 0 to n - 2; the length
        /// n set through totalColDeduc by ConstruirEncabezado leaves slot n - 1 for the row sum.
        /// Example: columns Key, D:500 and D:600 with 10 and 5 add 10 to slot 0, 5 to slot 1 and 15
        /// to slot 2.
        /// </summary>
        private void ConstruirDetalleConTotales(DataTable dt, DataRow dr, decimal[] valorDeductiblesTotales)
        {
            string[] colPartes;
            decimal valorColumna;
            decimal valorDeducible = 0;

            for (int i = 1; i < dt.Columns.Count; i++)
            {
                // DBNull cells, such as those in rows added before a column first appeared, count
                // as zero.
                valorColumna = dr[i] != DBNull.Value ? (decimal)dr[i] : 0;

                colPartes = dt.Columns[i].ColumnName.Split(':');
                // Only the part before the first ':' is tested, and columns with any other prefix
                // are skipped; a name with no ':' is compared whole.
                switch (colPartes[0])
                {
                    case "D":
                        valorDeducible += valorColumna;
                        valorDeductiblesTotales[i - 1] += valorColumna;
                        break;
                }
            }
            // The row's deduction sum goes into the final slot after the per-column loop finishes.
            valorDeductiblesTotales[valorDeductiblesTotales.Length - 1] += valorDeducible;
        }

        /// <summary>
        /// Returns the sum of one pivot row's D: columns, with DBNull treated as zero and no
        /// running totals changed; for cells of 10 and 5 it returns 15.
        /// </summary>
        private decimal obtenerTotalDeductibles(DataTable dt, DataRow dr)
        {
            string[] colPartes;
            decimal valorColumna;
            decimal valorDeducible = 0;

            for (int i = 1; i < dt.Columns.Count; i++)
            {
                valorColumna = dr[i] != System.DBNull.Value ? (decimal)dr[i] : (decimal)0;

                colPartes = dt.Columns[i].ColumnName.Split(':');
                switch (colPartes[0])
                {
                    case "D":
                        valorDeducible += valorColumna;
                        break;
                }
            }

            return valorDeducible;
        }


        /// <summary>
        /// Builds the deduction header from pivot column names. Each D: column adds its part after
        /// the colon plus " TOTAL;", and the text ends with TOTAL DEDUCCIONES. It counts every
        /// column, including the key and any non-D ones, and stores that count in totalColDeduc.
        /// Example: Key, D:500 and D:600 give "500 TOTAL;600 TOTAL;TOTAL DEDUCCIONES" and
        /// totalColDeduc = 3.
        /// </summary>
        private string ConstruirEncabezado(DataTable dt)
        {
            int totalcol = 0;
            string pv = ";";
            string[] colPartes;

            string colString = "";
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                colPartes = dt.Columns[i].ColumnName.Split(':');
                switch (colPartes[0])
                {
                    case "D":
                        // A column named exactly D, with no colon, has no second part, so indexing
                        // colPartes[1] throws.
                        colString += colPartes[1] + " TOTAL" + pv;
                        break;

                }
                totalcol++;
            }
            totalColDeduc = totalcol;
            return colString += "TOTAL DEDUCCIONES";
        }

        /// <summary>
        /// Opens its own connection, builds the detail command, writes a fixed header and then one
        /// totals line per Periodo. The header and each data line have 36 fields in the same order;
        /// ASIGNACION BASICA is filled from the basico column and SUELDO BASICO PERIODO from
        /// SalarioBasico. Any exception inside the try marks the request Cancelado with the text
        /// from EventoCatch. The catch blocks do not rethrow, so callers learn the outcome only
        /// through the request state.
        /// </summary>
        public void Ejecutar()
        {
            string pv = ";";

            System.Text.StringBuilder sb1 = new System.Text.StringBuilder();
            IDbCommand dcSel;
            IDataReader drDatos;
            // Report helper that, through the calls below, starts the output file, receives each
            // line and each detail row, finishes the file and stores it for the request.
            EVROLIN.HG.Proceso.HerramientasReportes herr = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);

            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (dcSel = Motor.CrearCommand(cnBD)) // detalle
                {
                    try
                    {
                        // The command is built before the connection opens; it only needs the open
                        // connection when the reader is executed below.
                        ObtenerDatosInforme(dcSel);

                        //Inicializacion los demas datos (nombre archivo de salida) y los parametros generales
                        herr.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                        cnBD.Open();

                        sb1 = new System.Text.StringBuilder();
                        sb1.Clear();

                        // Fixed header for the 36 fields that each period line writes, in the same
                        // order.
                        sb1.AppendLine("MES" + pv + "NUMERO DIAS INCAPACIDAD TOTALES" + pv
                            + "NUMERO DIAS LICENCIA TOTALES" + pv + "ASIGNACION BASICA TOTALES" + pv + "SUELDO BASICO PERIODO TOTALES" + pv + "GASTOS DE REPRESENTACION TOTALES" + pv
                            + "PRIMA TECNICA FACTOR TOTALES" + pv + "PRIMA TECNICA NO FACTOR TOTALES" + pv + "PRIMA COORDINACION TOTALES" + pv + "BONIFICACION DE SERVICIOS TOTALES" + pv
                            + "VR HORAS EXTRAS TOTALES" + pv + "SUBSIDIO ALIMENTACION TOTALES" + pv + "INCAPACIDAD MEDICA/ LICENCIAS MATERNIDAD -PATERNIDAD TOTALES" + pv
                            + "LICENCIAS X LUTO TOTALES" + pv + "SUELDO VACACIONES TOTALES" + pv + "INDEMNIZACION TOTALES" + pv + "PRIMA VACAC TOTALES" + pv + "BONIF RECREAC TOTALES" + pv
                            + "PRIMA SERVICIOS TOTALES" + pv + "PRIMA DE NAVIDAD TOTALES" + pv + "INCENTIVOS TOTALES" + pv + "OTROS TOTALES" + pv + "TOTAL INGRESOS TOTALES" + pv + "CESANTIAS TOTALES" + pv
                            + "SALUD TOTALES" + pv + "PENSION TOTALES" + pv + "SOLIDARIDAD TOTALES" + pv + "APORTE VOL. PENSION TOTALES" + pv + "RETE FUENTE TOTALES" + pv + "COMP. BANCOL TOTALES"
                            + pv + "MIN COMUN TOTALES" + pv + "AHORROS MINCOM TOTALES" + pv + "AHORRO FODECOM TOTALES" + pv + "OTRAS DEDUCCIONES TOTALES" + pv + "TOTAL DEDUCCIONES TOTALES" + pv + "TOTAL NETO" + pv);

                        // The builder is cleared after each write so that a line is never written
                        // twice.
                        herr.EscribirLinea(sb1);
                        sb1.Clear();


                        // Rows arrive ordered by Periodo, which the control break below depends
                        // on.
                        drDatos = Motor.EjecutarReader(dcSel);

                        // Period whose totals are being accumulated; an empty value means no row
                        // has been read yet.
                        string periodoOld = "";
                        int contaRegistro = 0;

                        //Limpiar los acumulados de deducciones                                
                        valorDeductiblesTotales = new decimal[totalColDeduc];

                        //TOTALES
                        decimal incapacidadTotalT = 0;
                        decimal licenciaTotalT = 0;
                        decimal asignacionBasicaT = 0;
                        decimal sueldoBasicoPeriodoT = 0;
                        decimal gastosRepresentacionT = 0;
                        decimal primaTecnicaFactorT = 0;
                        decimal primaTecnicaNoFactorT = 0;
                        decimal primaCoordinacionT = 0;
                        decimal bonificacionServiciosT = 0;
                        decimal valorHorasExtrasT = 0;
                        decimal subsidioAlimentacionT = 0;
                        decimal incapacidadLicenciaT = 0;
                        decimal licenciaLutoT = 0;
                        decimal salarioVacacionesT = 0;
                        decimal indemnizacionT = 0;
                        decimal primaVacacionesT = 0;
                        decimal bonificacionRecreacionT = 0;
                        decimal primaServiciosT = 0;
                        decimal primaNavidadT = 0;
                        decimal incentivosT = 0;
                        decimal otrosT = 0;
                        decimal totalIngresosT = 0;
                        decimal cesantiasT = 0;
                        decimal saludT = 0;
                        decimal pensionT = 0;
                        decimal solidaridadT = 0;
                        decimal aportePensionVoluntariaT = 0;
                        decimal reteFuenteT = 0;
                        decimal compBancolT = 0;
                        decimal minComunT = 0;
                        decimal ahorrosMinCoT = 0;
                        decimal ahorroFodecomT = 0;
                        decimal otrasDeduccionesT = 0;
                        decimal totalDeduccionesT = 0;
                        // Computed only when a line is written, as total income minus total
                        // deductions; for example 1000000 - 150000 gives 850000.
                        decimal totalNetoT;

                        while (drDatos.Read())
                        {
                            contaRegistro++;
                            // Progress is reported on the first row and on each 500th row, so on
                            // rows 1, 500, 1000 and so on.
                            if (contaRegistro == 1 || contaRegistro % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + contaRegistro.ToString());

                            // The first row seeds the current period, and a DBNull period becomes
                            // empty; the cast requires Periodo to come back as a string.
                            if (periodoOld.Equals(""))
                                periodoOld = drDatos["Periodo"] != DBNull.Value ? (string)drDatos["Periodo"] : "";

                            // Equals compares against the reader's object, so moving from 202401
                            // to 202402 writes the 202401 line and resets the totals. The current
                            // row is added after the reset, so it counts toward the new period.
                            if (!periodoOld.Equals(drDatos["Periodo"]))
                            {
                                totalNetoT = totalIngresosT - totalDeduccionesT;
                                sb1.AppendLine(periodoOld + pv
                                    + incapacidadTotalT.ToString() + pv + licenciaTotalT.ToString() + pv
                                    + asignacionBasicaT.ToString() + pv + sueldoBasicoPeriodoT.ToString() + pv + gastosRepresentacionT.ToString() + pv + primaTecnicaFactorT.ToString() + pv
                                    + primaTecnicaNoFactorT.ToString() + pv + primaCoordinacionT.ToString() + pv + bonificacionServiciosT.ToString() + pv + valorHorasExtrasT.ToString() + pv + subsidioAlimentacionT.ToString() + pv
                                    + incapacidadLicenciaT.ToString() + pv + licenciaLutoT.ToString() + pv + salarioVacacionesT.ToString() + pv + indemnizacionT.ToString() + pv + primaVacacionesT.ToString() + pv
                                    + bonificacionRecreacionT.ToString() + pv + primaServiciosT.ToString() + pv + primaNavidadT.ToString() + pv + incentivosT.ToString() + pv + otrosT.ToString() + pv
                                    + totalIngresosT.ToString() + pv + cesantiasT.ToString() + pv + saludT.ToString() + pv + pensionT.ToString() + pv + solidaridadT.ToString() + pv
                                    + aportePensionVoluntariaT.ToString() + pv + reteFuenteT.ToString() + pv + compBancolT.ToString() + pv + minComunT.ToString() + pv + ahorrosMinCoT.ToString() + pv
                                    + ahorroFodecomT.ToString() + pv + otrasDeduccionesT.ToString() + pv + totalDeduccionesT.ToString() + pv + totalNetoT.ToString());
                                // The finished period line is written before any total is cleared.
                                herr.EscribirLinea(sb1);
                                sb1.Clear();

                                //TOTALES
                                incapacidadTotalT = 0;
                                // Each running total returns to zero so that the next period
                                // starts fresh.
                                licenciaTotalT = 0;
                                asignacionBasicaT = 0;
                                sueldoBasicoPeriodoT = 0;
                                gastosRepresentacionT = 0;
                                primaTecnicaFactorT = 0;
                                primaTecnicaNoFactorT = 0;
                                primaCoordinacionT = 0;
                                bonificacionServiciosT = 0;
                                valorHorasExtrasT = 0;
                                subsidioAlimentacionT = 0;
                                incapacidadLicenciaT = 0;
                                licenciaLutoT = 0;
                                salarioVacacionesT = 0;
                                indemnizacionT = 0;
                                primaVacacionesT = 0;
                                bonificacionRecreacionT = 0;
                                primaServiciosT = 0;
                                primaNavidadT = 0;
                                incentivosT = 0;
                                otrosT = 0;
                                totalIngresosT = 0;
                                cesantiasT = 0;
                                saludT = 0;
                                pensionT = 0;
                                solidaridadT = 0;
                                aportePensionVoluntariaT = 0;
                                reteFuenteT = 0;
                                compBancolT = 0;
                                minComunT = 0;
                                ahorrosMinCoT = 0;
                                ahorroFodecomT = 0;
                                otrasDeduccionesT = 0;
                                totalDeduccionesT = 0;

                                //Limpiar los acumulados de deducciones                                
                                valorDeductiblesTotales = new decimal[totalColDeduc];

                                // The current row's period becomes the one now being accumulated.
                                periodoOld = drDatos["Periodo"] != DBNull.Value ? (string)drDatos["Periodo"] : "";
                            }

                            #region variables por vinculacion-periodo

                            #region obtener valores Decimal
                            // DBIsMySql is true only when the engine type equals Oracle. In that
                            // case each amount is cast straight to decimal; otherwise it is
                            // unboxed as a double and converted.
                            bool DBIsMySql = Motor.Certificado.TipoBD.Equals(EVROLIN.HG.BD.EnumTipoBD.Oracle);
                            // In each line below, DBNull becomes zero. A field whose type does not
                            // match the cast chosen by the flag raises InvalidCastException, which
                            // cancels the request.
                            decimal diasIncapacidad = drDatos["DiasIncapacidad"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["DiasIncapacidad"] : Convert.ToDecimal((double)drDatos["DiasIncapacidad"]) : decimal.Zero;
                            decimal diasLicencia = drDatos["DiasLicencia"] != DBNull.Value ? DBIsMySql ? (decimal)(drDatos["DiasLicencia"]) : Convert.ToDecimal((double)drDatos["DiasLicencia"]) : decimal.Zero;
                            decimal salarioBasico = drDatos["SalarioBasico"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["SalarioBasico"] : Convert.ToDecimal((double)drDatos["SalarioBasico"]) : decimal.Zero;
                            decimal basico = drDatos["basico"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["basico"] : Convert.ToDecimal((double)drDatos["basico"]) : decimal.Zero;
                            decimal valorGastosRepresentacion = drDatos["ValorGastosRepresentacion"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorGastosRepresentacion"] : Convert.ToDecimal((double)drDatos["ValorGastosRepresentacion"]) : decimal.Zero;
                            decimal primaTecnicaFactor = drDatos["PrimaTecnicaFactor"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["PrimaTecnicaFactor"] : Convert.ToDecimal((double)drDatos["PrimaTecnicaFactor"]) : decimal.Zero;
                            decimal primaTecnicaNoFactor = drDatos["PrimaTecnicaNoFactor"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["PrimaTecnicaNoFactor"] : Convert.ToDecimal((double)drDatos["PrimaTecnicaNoFactor"]) : decimal.Zero;
                            decimal primaCoordinacionSobresueldo = drDatos["PrimaCoordinacionSobresueldo"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["PrimaCoordinacionSobresueldo"] : Convert.ToDecimal((double)drDatos["PrimaCoordinacionSobresueldo"]) : decimal.Zero;
                            decimal bonifServicios = drDatos["BonifServicios"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["BonifServicios"] : Convert.ToDecimal((double)drDatos["BonifServicios"]) : decimal.Zero;
                            decimal valorHoraExtra = drDatos["ValorHorasExtras"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorHorasExtras"] : Convert.ToDecimal((double)drDatos["ValorHorasExtras"]) : decimal.Zero;
                            decimal subsidioAlimentacion = drDatos["SubsidioAlimentacion"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["SubsidioAlimentacion"] : Convert.ToDecimal((double)drDatos["SubsidioAlimentacion"]) : decimal.Zero;
                            decimal valorIncapacidadLicencia = drDatos["ValorIncapacidadLicencia"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorIncapacidadLicencia"] : Convert.ToDecimal((double)drDatos["ValorIncapacidadLicencia"]) : decimal.Zero;
                            decimal valorLicenciaLuto = drDatos["ValorLicenciaLuto"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorLicenciaLuto"] : Convert.ToDecimal((double)drDatos["ValorLicenciaLuto"]) : decimal.Zero;
                            decimal valorSalarioVacaciones = drDatos["ValorSalarioVacaciones"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorSalarioVacaciones"] : Convert.ToDecimal((double)drDatos["ValorSalarioVacaciones"]) : decimal.Zero;
                            decimal valorIndemnizacion = drDatos["ValorIndemnizacion"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorIndemnizacion"] : Convert.ToDecimal((double)drDatos["ValorIndemnizacion"]) : decimal.Zero;
                            decimal primaVacaciones = drDatos["PrimaVacaciones"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["PrimaVacaciones"] : Convert.ToDecimal((double)drDatos["PrimaVacaciones"]) : decimal.Zero;
                            decimal valorBonificacionRecreacion = drDatos["ValorBonificacionRecreacion"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorBonificacionRecreacion"] : Convert.ToDecimal((double)drDatos["ValorBonificacionRecreacion"]) : decimal.Zero;
                            decimal primaServicios = drDatos["PrimaServicios"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["PrimaServicios"] : Convert.ToDecimal((double)drDatos["PrimaServicios"]) : decimal.Zero;
                            decimal primaNavidad = drDatos["PrimaNavidad"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["PrimaNavidad"] : Convert.ToDecimal((double)drDatos["PrimaNavidad"]) : decimal.Zero;
                            decimal valorIncentivos = drDatos["ValorIncentivos"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["ValorIncentivos"] : Convert.ToDecimal((double)drDatos["ValorIncentivos"]) : decimal.Zero;
                            decimal otros = drDatos["Otros"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["Otros"] : Convert.ToDecimal((double)drDatos["Otros"]) : decimal.Zero;
                            // Total feeds TOTAL INGRESOS and, with TotalDeducciones, the net value
                            // of each period line.
                            decimal total = drDatos["Total"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["Total"] : Convert.ToDecimal((double)drDatos["Total"]) : decimal.Zero;
                            decimal cesantias = drDatos["Cesantias"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["Cesantias"] : Convert.ToDecimal((double)drDatos["Cesantias"]) : decimal.Zero;
                            decimal aporteSaludEmpleado = drDatos["AporteSaludEmpleado"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["AporteSaludEmpleado"] : Convert.ToDecimal((double)drDatos["AporteSaludEmpleado"]) : decimal.Zero;
                            decimal aportePensionEmpleado = drDatos["AportePensionEmpleado"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["AportePensionEmpleado"] : Convert.ToDecimal((double)drDatos["AportePensionEmpleado"]) : decimal.Zero;
                            decimal aporteFondoSolidaridad = drDatos["AporteFondoSolidaridad"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["AporteFondoSolidaridad"] : Convert.ToDecimal((double)drDatos["AporteFondoSolidaridad"]) : decimal.Zero;
                            decimal aportePensionVoluntaria = drDatos["AportePensionVoluntaria"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["AportePensionVoluntaria"] : Convert.ToDecimal((double)drDatos["AportePensionVoluntaria"]) : decimal.Zero;
                            decimal retencionArticulo383 = drDatos["RetencionArticulo383"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["RetencionArticulo383"] : Convert.ToDecimal((double)drDatos["RetencionArticulo383"]) : decimal.Zero;
                            decimal retencionArticulo384 = drDatos["RetencionArticulo384"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["RetencionArticulo384"] : Convert.ToDecimal((double)drDatos["RetencionArticulo384"]) : decimal.Zero;
                            decimal compBancol = drDatos["CompBancol"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["CompBancol"] : Convert.ToDecimal((double)drDatos["CompBancol"]) : decimal.Zero;

                            decimal minComun = drDatos["MinComun"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["MinComun"] : Convert.ToDecimal((double)drDatos["MinComun"]) : decimal.Zero;
                            decimal ahorrosMinCom = drDatos["AhorrosMinCom"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["AhorrosMinCom"] : Convert.ToDecimal((double)drDatos["AhorrosMinCom"]) : decimal.Zero;
                            decimal ahorroFodecom = drDatos["AhorroFodecom"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["AhorroFodecom"] : Convert.ToDecimal((double)drDatos["AhorroFodecom"]) : decimal.Zero;
                            decimal otrasDeducciones = drDatos["OtrasDeducciones"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["OtrasDeducciones"] : Convert.ToDecimal((double)drDatos["OtrasDeducciones"]) : decimal.Zero;
                            decimal totalDeducciones = drDatos["TotalDeducciones"] != DBNull.Value ? DBIsMySql ? (decimal)drDatos["TotalDeducciones"] : Convert.ToDecimal((double)drDatos["TotalDeducciones"]) : decimal.Zero;
                            #endregion

                            //Acumulacion de los valores TOTALES para imprimir en la columna del nuevo cambio de periodo
                            incapacidadTotalT += diasIncapacidad;
                            licenciaTotalT += diasLicencia;
                            // Note the pairing: ASIGNACION BASICA accumulates the basico function
                            // value, while SUELDO BASICO PERIODO accumulates the summed
                            // SalarioBasico collection.
                            asignacionBasicaT += basico;
                            sueldoBasicoPeriodoT += salarioBasico;
                            gastosRepresentacionT += valorGastosRepresentacion;
                            primaTecnicaFactorT += primaTecnicaFactor;
                            primaTecnicaNoFactorT += primaTecnicaNoFactor;
                            primaCoordinacionT += primaCoordinacionSobresueldo;
                            bonificacionServiciosT += bonifServicios;
                            valorHorasExtrasT += valorHoraExtra;
                            subsidioAlimentacionT += subsidioAlimentacion;
                            incapacidadLicenciaT += valorIncapacidadLicencia;
                            licenciaLutoT += valorLicenciaLuto;
                            salarioVacacionesT += valorSalarioVacaciones;
                            indemnizacionT += valorIndemnizacion;
                            primaVacacionesT += primaVacaciones;
                            bonificacionRecreacionT += valorBonificacionRecreacion;
                            primaServiciosT += primaServicios;
                            primaNavidadT += primaNavidad;
                            incentivosT += valorIncentivos;
                            otrosT += otros;
                            // Total income is taken from the query's KARDTOTAL sum, not rebuilt
                            // from the other income columns.
                            totalIngresosT += total;
                            cesantiasT += cesantias;
                            saludT += aporteSaludEmpleado;
                            pensionT += aportePensionEmpleado;
                            solidaridadT += aporteFondoSolidaridad;
                            aportePensionVoluntariaT += aportePensionVoluntaria;
                            // The RETE FUENTE column adds the article 383 and 384 withholdings.
                            reteFuenteT += retencionArticulo383 + retencionArticulo384;
                            compBancolT += compBancol;
                            minComunT += minComun;
                            ahorrosMinCoT += ahorrosMinCom;
                            ahorroFodecomT += ahorroFodecom;
                            otrasDeduccionesT += otrasDeducciones;
                            totalDeduccionesT += totalDeducciones;

                            #endregion

                            // The helper receives the reader still positioned on the current row,
                            // after its values have been read.
                            herr.GenerarNodoGuia(drDatos);
                        }

                        //Imprimir el ultimo registro del ciclo
                        totalNetoT = totalIngresosT - totalDeduccionesT;


                        // The last period is written after the loop. This line is also written
                        // when no rows were read, and then it carries an empty period and zero
                        // totals.
                        sb1.AppendLine(periodoOld + pv
                            + incapacidadTotalT.ToString() + pv + licenciaTotalT.ToString() + pv
                            + asignacionBasicaT.ToString() + pv + sueldoBasicoPeriodoT.ToString() + pv + gastosRepresentacionT.ToString() + pv + primaTecnicaFactorT.ToString() + pv
                            + primaTecnicaNoFactorT.ToString() + pv + primaCoordinacionT.ToString() + pv + bonificacionServiciosT.ToString() + pv + valorHorasExtrasT.ToString() + pv + subsidioAlimentacionT.ToString() + pv
                            + incapacidadLicenciaT.ToString() + pv + licenciaLutoT.ToString() + pv + salarioVacacionesT.ToString() + pv + indemnizacionT.ToString() + pv + primaVacacionesT.ToString() + pv
                            + bonificacionRecreacionT.ToString() + pv + primaServiciosT.ToString() + pv + primaNavidadT.ToString() + pv + incentivosT.ToString() + pv + otrosT.ToString() + pv
                            + totalIngresosT.ToString() + pv + cesantiasT.ToString() + pv + saludT.ToString() + pv + pensionT.ToString() + pv + solidaridadT.ToString() + pv
                            + aportePensionVoluntariaT.ToString() + pv + reteFuenteT.ToString() + pv + compBancolT.ToString() + pv + minComunT.ToString() + pv + ahorrosMinCoT.ToString() + pv
                            + ahorroFodecomT.ToString() + pv + otrasDeduccionesT.ToString() + pv + totalDeduccionesT.ToString() + pv + totalNetoT.ToString());



                        herr.EscribirLinea(sb1);
                        sb1.Clear();

                        //Limpiar los acumulados de deducciones                                
                        valorDeductiblesTotales = new decimal[totalColDeduc];

                        // The order matters: the file is finished first, then stored under the
                        // request code with the txt type, and the request is marked Terminado only
                        // after the insert returns.
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        herr.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Inserta Archivo");
                        herr.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");

                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                    catch (System.ApplicationException ae)
                    {
                        // ApplicationException and any other exception are handled the same way:
                        // the request is marked Cancelado with the message built by EventoCatch.
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Cancelado, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ae, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    catch (Exception e)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Cancelado, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, e, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    finally
                    {
                        // The connection is closed here even after a failure, and the using block
                        // also disposes it.
                        if (cnBD.State == ConnectionState.Open)
                            cnBD.Close();
                    }
                }
            }
        }

        //Inicializar los datos del reporte
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            //Metodo estandar para todos los archivos
            sParamXML = ParamXML;
            // Must run before Ejecutar: it supplies CodPeticion, creates bdPeticion and fills
            // oPeticionReporte, all of which Ejecutar and ObtenerDatosInforme use without null
            // checks.
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            // Kept for the file helper calls in Ejecutar, which pass it when the file is started
            // and when it is inserted.
            bArchivoBase = ArchivoBase;

            //Poner el reporte en estado de Ejecucion
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
            // The request is marked in process before the XML is deserialized, so an exception
            // from deserialization leaves Inicializar with that state already recorded.
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");

            //DeserializaciOn de parametros
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }
    }

}
