/*
 * Produces a semicolon-delimited, detailed payroll kardex as a plain-text file for one report
 * request. Inicializar must run first. It records the request id, creates the PeticionBD used for
 * progress messages, and deserializes the XML parameters into the PeticionReporte that both query
 * builders read by position 0 to 6. Ejecutar then builds the main query in ObtenerDatosInforme,
 * where each KARD collection code becomes one summed column per employment link and period. It
 * writes a fixed header, turns each result row into one line through HerramientasReportes, and
 * stores the finished file against the request. Pivote, OrdinalColumna and the Construir/obtener
 * helpers work on a different shape: a key-concept-value reader becomes a table with one column
 * per concept, and its "D:"-prefixed columns are read back as text fields and totals.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos through Inicializar and the two Ejecutar overloads. All
    /// connections, commands, parameters and database-specific SQL fragments come from Motor,
    /// available through BaseBD.
    /// </summary>
    public class KardexNominaDetallado : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Runtime class name. It names the generated file and its XML companion, and it forms part
        /// of the name given to the error logger.
        /// </summary>
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;

        /// <summary>
        /// Request id. Every progress, error and completion state, and the stored file, are keyed
        /// by it.
        /// </summary>
        private long CodPeticion;
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private Boolean bArchivoBase;
        /// <summary>
        /// Ejecutar declares a local cnBD in its using block, which hides this field, so Ejecutar
        /// never assigns it.
        /// </summary>
        public IDbConnection cnBD;
        public IDbConnection cnBD2;

        /// <summary>
        /// Created in Inicializar. Ejecutar uses it for every state change, which is why
        /// Inicializar has to come first.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request parameters. ResultadoParametro(0) to (6) supply every bound and
        /// filter of both queries.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// Raw parameter XML as received by Inicializar.
        /// </summary>
        private String sParamXML = "";

        /// <summary>
        /// Captures the class and namespace names once, so the error handling in Ejecutar can
        /// identify this report.
        /// </summary>
        public KardexNominaDetallado(Motor MotorBD)
            : base(MotorBD)
        {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Keeps the last two characters of the namespace. For EvbeLio.Rpt.CL this
            // gives "CL", which is passed to the error logging in Ejecutar.
            sModulo = sEspacioNombres.Substring((sEspacioNombres.Length) - 2);
        }
        /// <summary>
        /// The argument is ignored; this only runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Armar Consulta Principal
        /// </summary>
        /// <param name="dcSel"></param>
        private void ObtenerDatosInforme(IDbCommand dcSel)
        {
            // Multiplies each row's value by its collection-concept sign, so a concept with a
            // negative Signo reduces the column. For example, Valor 100000 with Signo -1
            // contributes -100000.
            String Valor = "lq.Valor * cc.Signo";

            // Pivots in SQL. Rows are grouped per NumVinculacion and period, and each SUM(CASE
            // ...) adds only the rows whose collection code matches, giving one column per KARD
            // code. For example, a KARDSALBAS row adds to SalarioBasico and adds 0 everywhere
            // else. The column aliases must match the names Ejecutar reads from the reader.
            // Periodo is the SubStr2 expression over CODNOMINA, repeated in GROUP BY. basico comes
            // from the VALORBASICOEXO_FPCL function, qualified with Motor.Sql.Owner(). Empresa_TPP
            // is comma-joined and limited to codempresa 1.
            dcSel.CommandText =  " SELECT lq.NUMVINCULACION, " + Motor.Sql.SubStr2("lq.CODNOMINA", 0, 6) + " Periodo, "  +  
                    @" em.Numdocumento, em.Apellido1, em.Apellido2,
                         em.Nombre1, em.Nombre2, 
                        " + Motor.Sql.TruncDate("max(v.FechaIngresoEmpresa)") + @" FechaIngresoEmpresa,     
                        car.CargoEmpresa,
                        max(vd.Grado) Grado,
                        max(ce.CARGOEMPRESA) Encargo,
                        max(vd.GradoEncargo) GradoEncargo,
                        " + Motor.Sql.TruncNumeric2(  @" SUM(CASE cc.codcoleccion WHEN 'KARDBONIFIC' then " + Valor + " ELSE 0 end   )")
            + @" BonifServicios,  
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDIASL' then " + Valor + " ELSE 0 end      )")
            + @" DiasTrabajados, 
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDIASINC' then " + Valor + " ELSE 0 end    )")
            + @" DiasIncapacidad, 
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDIASLIC' then " + Valor + " ELSE 0 end    )")
            + @" DiasLicencia, 
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDSALBAS' then " + Valor + " ELSE 0 end     )")
            + @" SalarioBasico,"+ Motor.Sql.TruncNumeric2(Motor.Sql.Owner()+@"VALORBASICOEXO_FPCL(max(vd.numvinculacion))")+@" basico,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDGASTREP' then " + Valor + " ELSE 0 end    )")
            + @" ValorGastosRepresentacion,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDPRIMASAL' then " + Valor + " ELSE 0 end   )")
            + @" PrimaTecnicaFactor,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDPRIMANSAL' then " + Valor + " ELSE 0 end  )")
            + @" PrimaTecnicaNoFactor,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDPRIMCOOR' then " + Valor + " ELSE 0 end   )")
            + @" PrimaCoordinacionSobresueldo, 
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDVALEXTRAS' then " + Valor + " ELSE 0 end  )")
            + @" ValorHorasExtras,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDSUBALIM' then " + Valor + " ELSE 0 end    )")
            + @" SubsidioAlimentacion,                        
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDINCALIC' then " + Valor + " ELSE 0 end    )")
            + @" ValorIncapacidadLicencia, 
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDLICLUTO' then " + Valor + " ELSE 0 end    )")
            + @" ValorLicenciaLuto, 
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDSUEVAC' then " + Valor + " ELSE 0 end     )")
            + @" ValorSalarioVacaciones, 
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDINDEM' then " + Valor + " ELSE 0 end      )")
            + @" ValorIndemnizacion,                        
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDPRIMVAC' then " + Valor + " ELSE 0 end    )")
            + @" PrimaVacaciones,                         
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDBONREC' then " + Valor + " ELSE 0 end     )")
            + @" ValorBonificacionRecreacion,                         
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDPRIMASERV' then " + Valor + " ELSE 0 end  )")
            + @" PrimaServicios,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDPRIMNAV' then " + Valor + " ELSE 0 end    )")
            + @" PrimaNavidad,  
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDINCEN' then " + Valor + " ELSE 0 end      )")
            + @" ValorIncentivos,                         
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDOTROS' then " + Valor + " ELSE 0 end      )")
            + @" Otros,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDTOTAL' then " + Valor + " ELSE 0 end      )")
            + @" Total,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDCESAN' then " + Valor + " ELSE 0 end      )")
            + @" Cesantias,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDAPRSLDEMP' then " + Valor + " ELSE 0 end  )")
            + @" AporteSaludEmpleado,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDAPRPENEMP' then " + Valor + " ELSE 0 end  )")
            + @" AportePensionEmpleado,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDAPRFNDSOL' then " + Valor + " ELSE 0 end  )")
            + @" AporteFondoSolidaridad,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDRETE383' then " + Valor + " ELSE 0 end    )")
            + @" RetencionArticulo383,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDRETE384' then " + Valor + " ELSE 0 end    )")
            + @" RetencionArticulo384,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDAPRAFC' then " + Valor + " ELSE 0 end     )")
            + @" AporteAFC,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDAPRPEN' then " + Valor + " ELSE 0 end     )")
            + @" AportePensionVoluntaria,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDCOMPBANCOL' then " + Valor + " ELSE 0 end)")
            + @" CompBancol,  
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDMINCOMUN' then " + Valor + " ELSE 0 end  )")
            + @" MinComun,  
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDAHOMINCOM' then " + Valor + " ELSE 0 end )")
            + @" AhorrosMinCom,  
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDAHOFODECOM' then " + Valor + " ELSE 0 end)")
            + @" AhorroFodecom,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDOTROS' then " + Valor + " ELSE 0 end     )")
            + @" OtrasDeducciones,
                        " + Motor.Sql.TruncNumeric2(@"SUM(CASE cc.codcoleccion WHEN 'KARDDTOTAL' then " + Valor + " ELSE 0 end     )")
            + @" TotalDeducciones      
                    FROM  Liquidacion_TCL lq
                        Inner Join Empleado_TPP em on lq.CodEmpleado = em.CodEmpleado
                        Inner Join Ciudad_TH ci on ci.CodCiudad = em.CodCiudadResidencia
                        Inner Join Departamento_TH d on d.CodDepartamento = ci.CodDepartamento   
                        Inner Join VinculacionDet_TPP vd on vd.NumVinculacion = lq.NumVinculacion AND vd.VinculacionDet = lq.VinculacionDet  
                        Left  Join CARGOEMPRESA_TPP ce on vd.codencargo=ce.CODCARGOEMPRESA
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
                        AND Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + @")  AND Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSel, "Procedencias") + @")  AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(dcSel, "CentroCosto") + " AND lq.CodNomina Between " + Motor.CrearParam(dcSel, "CodNominaIni") + " and " + Motor.CrearParam(dcSel, "CodNominaFin") + " AND lq.NumVinculacion Between " + Motor.CrearParam(dcSel, "NumVinculacionIni") + " and " + Motor.CrearParam(dcSel, "NumVinculacionFin") + @" 
                        AND cc.codcoleccion Like 'KARD%'
                     GROUP BY em.codtipodocumento, em.Numdocumento, em.Apellido1, em.Apellido2, em.Nombre1, em.Nombre2, em.Direccion, p1.Pais, d.Departamento, ci.Ciudad, 
                        em.Email, em.Telefono, em.Movil, IAL.Valor, gr.porcriesgo, vd.codarea,
                        car.CargoEmpresa ,em.codempleado,lq.NUMVINCULACION," + Motor.Sql.SubStr2("lq.CODNOMINA", 0, 6) + @" 
                      Order by Periodo";

            // Timeout in seconds; the IDbCommand default is 30.
            dcSel.CommandTimeout = 1000;
            // The names given to ValorParam must match those registered with CrearParam while the
            // text was built. Values are taken by position: 0 and 1 give the payroll code range, 2
            // the schema group, 3 the provenance group, 4 the cost centre prefix, and 5 and 6 the
            // employment link range.
            Motor.ValorParam(dcSel, "CodNominaIni", oPeticionReporte.ResultadoParametro(0));            
            // Extends the end code so that, in a text comparison, codes starting with it and
            // followed by digits stay inside the range. For example, an end value of 202312
            // becomes 202312999999%.
            Motor.ValorParam(dcSel, "CodNominaFin", (oPeticionReporte.ResultadoParametro(1)).ToString() + "999999%");            
            Motor.ValorParam(dcSel, "Esquemas", oPeticionReporte.ResultadoParametro(2));
            Motor.ValorParam(dcSel, "Procedencias", oPeticionReporte.ResultadoParametro(3));
            // Appends % for the LIKE. When parameter 4 is null, ?. yields null and the
            // concatenation yields just %, which matches every non-null cost centre.
            Motor.ValorParam(dcSel, "CentroCosto", (oPeticionReporte.ResultadoParametro(4)?.ToString()) + "%");
            Motor.ValorParam(dcSel, "NumVinculacionIni", oPeticionReporte.ResultadoParametro(5));
            Motor.ValorParam(dcSel, "NumVinculacionFin", oPeticionReporte.ResultadoParametro(6));
        }

        /// <summary>
        /// Armar Consulta para PIvote
        /// </summary>
        /// <param name="dcSelPivote"></param>
        private void PrepararSentenciaPivote(IDbCommand dcSelPivote)
        {           
            // Here the truncation wraps each row's signed value before summing.
            // ObtenerDatosInforme instead truncates the finished sum.
            String Valor = Motor.Sql.TruncNumeric2("lq.Valor * cc.Signo");

            // Keeps only deduction rows (TipoConcepto 'D') and groups them per link, concept type,
            // concept and period, so each result row totals one concept. Filters and parameters
            // match ObtenerDatosInforme, except that the collection test is '%KARD%' (anywhere in
            // the code) rather than a prefix. A conditional left join to NovOcasional_TCL is also
            // added.
            dcSelPivote.CommandText = @"Select 
                                         SUM(CASE cc.codcoleccion WHEN 'KARDDCOMPBANCOL' then " + Valor + @" ELSE 0 end) CompBancol,  
                                         SUM(CASE cc.codcoleccion WHEN 'KARDDMINCOMUN' then " + Valor + @" ELSE 0 end  ) MinComun,  
                                         SUM(CASE cc.codcoleccion WHEN 'KARDDAHOMINCOM' then " + Valor + @" ELSE 0 end ) AhorrosMinCom,  
                                         SUM(CASE cc.codcoleccion WHEN 'KARDDAHOFODECOM' then " + Valor + @" ELSE 0 end) AhorrosFodeCom,
                                         SUM(CASE cc.codcoleccion WHEN 'KARDDOTROS' then " + Valor + @" ELSE 0 end     ) OtrosDeducciones,
                                         SUM(CASE cc.codcoleccion WHEN 'KARDDTOTAL' then " + Valor + @" ELSE 0 end     ) TotalDeducciones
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
                                            AND Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSelPivote, "Esquemas") + @")  AND Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSelPivote, "Procedencias") + @")  AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(dcSelPivote, "CentroCosto") + " AND lq.NumVinculacion Between " + Motor.CrearParam(dcSelPivote, "NumVinculacionIni") + " and " + Motor.CrearParam(dcSelPivote, "NumVinculacionFin") + " AND lq.CodNomina Between " + Motor.CrearParam(dcSelPivote, "CodNominaIni") + " and " + Motor.CrearParam(dcSelPivote, "CodNominaFin") + @" And lq.TipoConcepto In ('D') Group By lq.NumVinculacion,lq.TipoConcepto,lq.CodConcepto," + Motor.Sql.SubStr2("lq.CODNOMINA", 0, 6) + @" 
                                             Order By 1";

            dcSelPivote.CommandTimeout = 1000;
            // Same positional mapping and suffixes as ObtenerDatosInforme; both methods must
            // change together when a parameter moves.
            Motor.ValorParam(dcSelPivote, "CodNominaIni", oPeticionReporte.ResultadoParametro(0));
            Motor.ValorParam(dcSelPivote, "CodNominaFin", (oPeticionReporte.ResultadoParametro(1)).ToString() + "999999%");            
            Motor.ValorParam(dcSelPivote, "Esquemas", oPeticionReporte.ResultadoParametro(2));
            Motor.ValorParam(dcSelPivote, "Procedencias", oPeticionReporte.ResultadoParametro(3));
            Motor.ValorParam(dcSelPivote, "CentroCosto", (oPeticionReporte.ResultadoParametro(4)?.ToString()) + "%");
            Motor.ValorParam(dcSelPivote, "NumVinculacionIni", oPeticionReporte.ResultadoParametro(5));
            Motor.ValorParam(dcSelPivote, "NumVinculacionFin", oPeticionReporte.ResultadoParametro(6));
        }

        /// <summary>
        /// Turns a reader of (key, concept name, decimal value) rows, sorted by key, into one
        /// DataRow per key with one decimal column per concept, summing repeated pairs. For
        /// example, (A,X,5), (A,X,3), (A,Y,2), (B,X,1) gives row A with X=8 and Y=2, and row B with
        /// X=1. If a key reappears after another key, it produces a second row.
        /// </summary>
        public DataTable Pivote(IDataReader drDatos)
        {
            DataTable dt = new DataTable("Pivote");
            DataRow row = null;
            int colKeys = 0;               // 1ª columna
            int colPivote = 1;             // 2ª columna, nombre del conpcepto            

            // The key column is a string named after reader column 0; concept columns are added as
            // they are first met.
            dt.Columns.Add(drDatos.GetName(colKeys), System.Type.GetType("System.String"));

            // An empty reader returns a table holding only the key column and no rows.
            if (drDatos.Read())
            {
                string sColNueva;
                string sRowPrev = "";
                String sRow = drDatos.GetValue(colKeys).ToString();
                Boolean binRepetir = false;

                while (!binRepetir)
                {

                    // Si el código de percepción o descuento es diferente al anterior
                    if (sRow != sRowPrev)
                    {
                        // Creo un fila nueva
                        row = dt.NewRow();
                        // Only a new key starts a fresh DataRow. A repeated key keeps adding into
                        // the row still being built, which is why the input must be sorted by key.
                        row[colKeys] = sRow;
                    }

                    // Obtengo el nombre de la columna por concepto
                    sColNueva = drDatos.GetValue(colPivote).ToString();

                    // Si la columna no existe
                    if (!dt.Columns.Contains(sColNueva))
                    {
                        // La creo en orden alfabético
                        DataColumn dc;
                        // The column is appended at the end first and then moved into place by the
                        // next line.
                        dc = dt.Columns.Add(sColNueva, System.Type.GetType("System.Decimal"));
                        // Keeps concept columns in name order after the key. For example, with
                        // key, D:B, D:D, the new D:C is appended at index 3, OrdinalColumna
                        // returns 2, and the order becomes key, D:B, D:C, D:D.
                        dc.SetOrdinal(OrdinalColumna(dt, 1, sColNueva));
                        // Rows created after this point start at 0 in this column.
                        dc.DefaultValue = 0;
                        // The current row was created before this column existed, so it gets 0
                        // explicitly and the decimal cast below has a value to unbox.
                        row[sColNueva] = 0;
                    }
                    // Acumulo el valor del concepto para la fila actual
                    row[sColNueva] = (decimal)row[sColNueva] + drDatos.GetDecimal(2);
                    // Remembers the key just processed, so the next record can be tested for a key
                    // change.
                    sRowPrev = sRow;

                    // Si el DataReader tiene datos, leo el siguiente registro
                    if (drDatos.Read())
                        sRow = drDatos.GetValue(colKeys).ToString();
                    else
                    {
                        // Empty end-of-data marker. It differs from the last non-empty key, so the
                        // check below adds the final row before the loop stops.
                        sRow = "";
                        binRepetir = true;
                    }

                    // A row is added only once its key is finished, either because the next record
                    // has another key or because the data has ended.
                    if (sRow != sRowPrev)
                    {
                        dt.Rows.Add(row);
                    }
                }
            }
            return dt;
        }


        /// <summary>
        /// Returns the first index from ColumnaInicio whose name sorts at or after NuevaColumna,
        /// using culture-sensitive String.Compare. The caller has already appended the new column,
        /// so the scan meets it at worst and never returns a position past it.
        /// </summary>
        private int OrdinalColumna(DataTable dt, int ColumnaInicio, string NuevaColumna)
        {
            int i = ColumnaInicio;
            for (; i < dt.Columns.Count; i++)
                if (String.Compare(dt.Columns[i].ColumnName, NuevaColumna) >= 0)
                    break;
            return i;
        }

        /// <summary>
        /// Builds the deduction fields of one pivoted row plus their total. For example, D:X=8 and
        /// D:Y=0 give "8; ;8;".
        /// </summary>
        private string ConstruirDetalleConTotales(DataTable dt, DataRow dr)
        {
            string delimitador = ";";
            string[] s;
            decimal valor, totalDeducible;
            totalDeducible = 0;
            string registroTxt = "";

            // Starts at 1 to skip the key column.
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                // DBNull counts as 0, for both the field and the total.
                valor = dr[i] != DBNull.Value ? (decimal)dr[i] : (decimal)0;
                s = dt.Columns[i].ColumnName.Split(':');
                // Only columns whose name before the first colon is D are written; others are
                // skipped entirely.
                switch (s[0])
                {
                    case "D":
                        totalDeducible += valor;
                        // A non-zero amount is written as its value, while zero is written as a
                        // blank field. The zero still reaches the total, which always has its own
                        // field.
                        if (valor != 0)
                        {
                            registroTxt += valor.ToString() + delimitador;
                            break;
                        }
                        registroTxt += " " + delimitador;
                        break;
                }
            }
            // The total is written even when it is 0, and it is followed by a delimiter.
            return registroTxt + totalDeducible.ToString() + delimitador;
        }

        /// <summary>
        /// Writes a blank field for every non-key column plus one for the total. For example, three
        /// columns give " ; ; ;". This matches the width of ConstruirDetalleConTotales only when
        /// every non-key column is D-prefixed.
        /// </summary>
        private string ConstruirLineaBlancoNoDeducible(DataTable dt)
        {
            string delimitador = ";";

            string registroTxt = "";
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                registroTxt += " " + delimitador;
            }
            return registroTxt + " " + delimitador;

        }

        /// <summary>
        /// Same D-prefix filter and DBNull-as-zero rule as ConstruirDetalleConTotales, returning
        /// only the sum.
        /// </summary>
        private decimal obtenerTotalDeductibles(DataTable dt, DataRow dr)
        {
            string[] s;
            decimal valor, totalDeducible;
            totalDeducible = 0;
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                valor = dr[i] != DBNull.Value ? (decimal)dr[i] : (decimal)0;
                s = dt.Columns[i].ColumnName.Split(':');
                switch (s[0])
                {
                    case "D":
                        totalDeducible += valor;
                        break;
                }
            }
            return totalDeducible;
        }
        
        /// <summary>
        /// Uses the text after the colon of each D-prefixed column as its heading; for example,
        /// D:Salud gives "Salud;". The line ends with TOTAL DEDUCCIONES and, unlike the detail
        /// lines, has no trailing delimiter.
        /// </summary>
        private string ConstruirEncabezado(DataTable dt)
        {
            string delimitador = ";";
            string[] s;
            string registroTxt = "";
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                s = dt.Columns[i].ColumnName.Split(':');
                switch (s[0])
                {
                    case "D":
                        registroTxt += s[1] + delimitador;
                        break;
                }
            }
            return registroTxt + "TOTAL DEDUCCIONES";
        }

        /// <summary>
        /// Requires Inicializar first. Steps in order: build query, open file, open connection,
        /// write header, write one line per row, finish and store the file, then mark the request
        /// finished. Any exception turns into an error state instead of propagating.
        /// </summary>
        public void Ejecutar()
        {
            string delimitador = ";";
            StringBuilder sb;
            IDbCommand dcSel;
            IDataReader drDatos;
            // Owns the output file for this run. Every line, the guide nodes and the final insert
            // go through this one instance.
            HerramientasReportes Herramienta = new HerramientasReportes(Motor);

            // This cnBD is a local that hides the public field of the same name; the using block
            // disposes it along with the command.
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                #region Bloque Try/Catch
                try
                {
                    
                    // The command text and parameter values are set before the connection opens,
                    // so a failure here skips opening it.
                    ObtenerDatosInforme(dcSel);                                                                           
                    // Starts the text file and its XML companion, both named after the class; this
                    // must happen before the first EscribirLinea.
                    Herramienta.inicializarGeneracionArchivo(sNombreClase, sNombreClase +"XML", bArchivoBase);

                    cnBD.Open();
                    sb = new StringBuilder();

                    sb = new StringBuilder();
                                                        
                    // Header of 44 fields, each ending in the delimiter. The Append sequence below
                    // writes the same 44 fields in the same order, so a column added or moved must
                    // change in both places.
                    sb.AppendLine("PERIODO" + delimitador+
                                "NUMERO DE IDENTIFICACION" + delimitador+
                                "NOMBRE DEL FUNCIONARIO" + delimitador+
                                "FECHA INGRESO EMPRESA" + delimitador+
                                "CARGO" + delimitador+
                                "GRADO" + delimitador+
                                "ENCARGO" + delimitador+
                                "GRADO ENCARGO" + delimitador+
                                "NUMERO DIAS TRABAJADOS" + delimitador+
                                "NUMERO DIAS INCAPACIDAD" + delimitador+
                                "NUMERO DIAS LICENCIA" + delimitador+
                                "ASIGNACION BASICA" + delimitador+
                                "SUELDO BASICO PERIODO" + delimitador+
                                "GASTOS DE REPRESENTACION" + delimitador+
                                "PRIMA TECNICA FACTOR" + delimitador+
                                "PRIMA TECNICA NO FACTOR" + delimitador+
                                "PRIMA COORDINACION" + delimitador+
                                "BONIFICACION DE SERVICIOS" + delimitador+
                                "VR HORAS EXTRAS" + delimitador+
                                "SUBSIDIO ALIMENTACION" + delimitador+
                                "INCAPACIDAD MEDICA/ LICENCIAS MATERNIDAD -PATERNIDAD" + delimitador+
                                "LICENCIAS X LUTO" + delimitador+
                                "SUELDO VACACIONES" + delimitador+
                                "INDEMNIZACION" + delimitador+
                                "PRIMA VACAC" + delimitador+
                                "BONIF RECREAC" + delimitador+
                                "PRIMA SERVICIOS" + delimitador+
                                "PRIMA DE NAVIDAD" + delimitador+
                                "INCENTIVOS" + delimitador+
                                "OTROS" + delimitador+
                                "TOTAL INGRESOS" + delimitador+
                                "CESANTIAS" + delimitador+
                                "SALUD" + delimitador+
                                "PENSION" + delimitador+
                                "SOLIDARIDAD" + delimitador+
                                "APORTE VOL. PENSION" + delimitador+
                                "RETE FUENTE" + delimitador+
                                "COMP. BANCOL" + delimitador+
                                "MIN COMUN" + delimitador+
                                "AHORROS MINCOM" + delimitador+
                                "AHORRO FODECOM" + delimitador+
                                "OTRAS DEDUCCIONES" + delimitador+
                                "TOTAL DEDUCCIONES" + delimitador+
                                "TOTAL NETO" + delimitador);

                    // The header is built with AppendLine and written without the second argument
                    // that the detail lines pass.
                    Herramienta.EscribirLinea(sb);

                    // Obtengo los datos
                    drDatos = Motor.EjecutarReader (dcSel);

                    // Row counter used only for the progress messages.
                    int i = 0;
                    while (drDatos.Read())
                    {                        
                        sb.Clear();
                                               
                        // Cada 500 líneas actualizo el registro de petición indicando cuál es la que está procesando                        
                        i++;
                        // Reports rows 1, 500, 1000 and so on, so long runs show progress without
                        // a database write per row.
                        if (i == 1 || i % 500 == 0)
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + i.ToString());

                        // For SQL Server the summed columns are read as decimal. For other engines
                        // they are read as double and converted, and a different column type would
                        // raise InvalidCastException and end in the error state.
                        Boolean certifica = Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer);

                        // For NULL the indexer returns DBNull rather than null, so ?. does not
                        // apply. DBNull.ToString() gives an empty string, and the field stays
                        // empty.
                        sb.Append(drDatos["Periodo"]?.ToString() + delimitador);
                        sb.Append(drDatos["Numdocumento"]?.ToString() + delimitador);
                        // Joins the surname and given-name parts with single spaces, so a NULL
                        // part leaves a double space.
                        sb.Append(drDatos["Apellido1"]?.ToString() + " " + drDatos["Apellido2"]?.ToString() + " " + drDatos["Nombre1"]?.ToString() + " " + drDatos["Nombre2"]?.ToString() + delimitador);
                        // Cast without a DBNull check. A NULL date raises InvalidCastException,
                        // and the general catch records it as an error for the request.
                        DateTime Fecha = (DateTime)drDatos["FechaIngresoEmpresa"];
                        // In a custom format, / is replaced by the current culture's date
                        // separator.
                        sb.Append(string.Format("{0:dd/MM/yyyy}", Fecha) + delimitador);

                        sb.Append(drDatos["CargoEmpresa"]?.ToString() + delimitador);
                        sb.Append(drDatos["Grado"]?.ToString() + delimitador);
                        string Encargo;
                        // Encargo comes from a left join, so it is NULL when there is no acting
                        // post; it is then written as an empty field.
                        Encargo = drDatos["Encargo"] != DBNull.Value ? (string)drDatos["Encargo"] : "";
                        sb.Append(Encargo + delimitador);

                        string GradoEncargo;

                        // Same NULL-to-empty handling as Encargo.
                        GradoEncargo = drDatos["GradoEncargo"] != DBNull.Value ? (string)drDatos["GradoEncargo"] : "";
                        sb.Append(GradoEncargo + delimitador);


                        // The day counts and SalarioBasico are written with ToString, unrounded,
                        // so their format depends on the provider type and culture, unlike the
                        // "{0:0}" amounts.
                        sb.Append(drDatos["DiasTrabajados"]?.ToString() + delimitador); // Número de Días Trabajados del Mes
                        sb.Append(drDatos["DiasIncapacidad"]?.ToString() + delimitador); // Número de Días de incapacidad del Mes
                        sb.Append(drDatos["DiasLicencia"]?.ToString() + delimitador); // Número de Días de Licencia del Mes
                        decimal basico;
                        // NULL becomes 0, and "{0:0}" writes a whole number with no separators.
                        // For example, 1234.6 is written as 1235.
                        basico = (drDatos["basico"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["basico"]) : Convert.ToDecimal((double)drDatos["basico"])) : 0;
                        sb.Append(string.Format("{0:0}", basico) + delimitador); // Asignación Básica = Salario Mes   
                        // Sueldo básico del periodo keeps its raw form, whereas the asignación
                        // básica before it is rounded.
                        sb.Append(drDatos["SalarioBasico"]?.ToString() + delimitador);// Sueldo básico del periodo
                        decimal GastosRepresentacion;
                        GastosRepresentacion = (drDatos["ValorGastosRepresentacion"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorGastosRepresentacion"]) : Convert.ToDecimal((double)drDatos["ValorGastosRepresentacion"])) : 0;
                        sb.Append(string.Format("{0:0}", GastosRepresentacion) + delimitador); // Gastos de representación
                        decimal PrimaTecnicaFactor;
                        PrimaTecnicaFactor = (drDatos["PrimaTecnicaFactor"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["PrimaTecnicaFactor"]) : Convert.ToDecimal((double)drDatos["PrimaTecnicaFactor"])) : 0;
                        sb.Append(string.Format("{0:0}", PrimaTecnicaFactor) + delimitador); // Prima Técnica Factor
                        decimal PrimaTecnicaNoFactor;
                        PrimaTecnicaNoFactor = (drDatos["PrimaTecnicaNoFactor"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["PrimaTecnicaNoFactor"]) : Convert.ToDecimal((double)drDatos["PrimaTecnicaNoFactor"])) : 0;
                        sb.Append(string.Format("{0:0}", PrimaTecnicaNoFactor) + delimitador);
                        decimal PrimaCoodinacionSobresueldo;
                        PrimaCoodinacionSobresueldo = (drDatos["PrimaCoordinacionSobresueldo"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["PrimaCoordinacionSobresueldo"]) : Convert.ToDecimal((double)drDatos["PrimaCoordinacionSobresueldo"])) : 0;
                        sb.Append(string.Format("{0:0}", PrimaCoodinacionSobresueldo) + delimitador);
                        decimal BonifServicios;
                        BonifServicios = (drDatos["BonifServicios"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["BonifServicios"]) : Convert.ToDecimal((double)drDatos["BonifServicios"])) : 0;
                        sb.Append(string.Format("{0:0}", BonifServicios) + delimitador);
                        decimal ValorHorasExtras;
                        ValorHorasExtras = (drDatos["ValorHorasExtras"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorHorasExtras"]) : Convert.ToDecimal((double)drDatos["ValorHorasExtras"])) : 0;
                        sb.Append(string.Format("{0:0}", ValorHorasExtras) +delimitador);
                        decimal SubsidioAlimentacion;                         
                        SubsidioAlimentacion = (drDatos["SubsidioAlimentacion"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["SubsidioAlimentacion"]) : Convert.ToDecimal((double)drDatos["SubsidioAlimentacion"])) : 0;
                        sb.Append(string.Format("{0:0}", SubsidioAlimentacion) +delimitador);
                        decimal ValorIncapacidadLicencia;
                        ValorIncapacidadLicencia = (drDatos["ValorIncapacidadLicencia"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorIncapacidadLicencia"]) : Convert.ToDecimal((double)drDatos["ValorIncapacidadLicencia"])) : 0;
                        sb.Append(string.Format("{0:0}", ValorIncapacidadLicencia) +delimitador);
                        decimal ValorLicenciaLuto;
                        ValorLicenciaLuto = (drDatos["ValorLicenciaLuto"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorLicenciaLuto"]) : Convert.ToDecimal((double)drDatos["ValorLicenciaLuto"])) : 0;
                        sb.Append(string.Format("{0:0}", ValorLicenciaLuto) +delimitador);
                        decimal ValorSalarioVacaciones;
                        ValorSalarioVacaciones = (drDatos["ValorSalarioVacaciones"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorSalarioVacaciones"]) : Convert.ToDecimal((double)drDatos["ValorSalarioVacaciones"])) : 0;
                        sb.Append(string.Format("{0:0}", ValorSalarioVacaciones) +delimitador);
                        decimal ValorIndemnizacion;
                        ValorIndemnizacion = (drDatos["ValorIndemnizacion"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorIndemnizacion"]) : Convert.ToDecimal((double)drDatos["ValorIndemnizacion"])) : 0;
                        sb.Append(string.Format("{0:0}", ValorIndemnizacion) +delimitador);
                        decimal PrimaVacaciones;
                        PrimaVacaciones = (drDatos["PrimaVacaciones"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["PrimaVacaciones"]) : Convert.ToDecimal((double)drDatos["PrimaVacaciones"])) : 0;
                        sb.Append(string.Format("{0:0}", PrimaVacaciones) +delimitador);
                        decimal ValorBonificacionRecreacion;
                        ValorBonificacionRecreacion = (drDatos["ValorBonificacionRecreacion"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorBonificacionRecreacion"]) : Convert.ToDecimal((double)drDatos["ValorBonificacionRecreacion"])) : 0;
                        sb.Append(string.Format("{0:0}", ValorBonificacionRecreacion) +delimitador);
                        decimal PrimaServicios;
                        PrimaServicios = (drDatos["PrimaServicios"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["PrimaServicios"]) : Convert.ToDecimal((double)drDatos["PrimaServicios"])) : 0;
                        sb.Append(string.Format("{0:0}", PrimaServicios) +delimitador);
                        decimal PrimaNavidad;
                        PrimaNavidad = (drDatos["PrimaNavidad"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["PrimaNavidad"]) : Convert.ToDecimal((double)drDatos["PrimaNavidad"])) : 0;
                        sb.Append(string.Format("{0:0}", PrimaNavidad) +delimitador);
                        decimal ValorIncentivos;
                        ValorIncentivos = (drDatos["ValorIncentivos"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["ValorIncentivos"]) : Convert.ToDecimal((double)drDatos["ValorIncentivos"])) : 0;
                        sb.Append(string.Format("{0:0}", ValorIncentivos) +delimitador);
                        decimal Otros;
                        Otros = (drDatos["Otros"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["Otros"]) : Convert.ToDecimal((double)drDatos["Otros"])) : 0;
                        sb.Append(string.Format("{0:0}", Otros) +delimitador);                        
                        decimal Total;
                        Total = (drDatos["Total"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["Total"]) : Convert.ToDecimal((double)drDatos["Total"])) : 0;
                        sb.Append(string.Format("{0:0}", Total) +delimitador); 
                        decimal Cesantias;
                        Cesantias = (drDatos["Cesantias"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["Cesantias"]) : Convert.ToDecimal((double)drDatos["Cesantias"])) : 0;
                        sb.Append(string.Format("{0:0}", Cesantias) +delimitador); 
                        decimal AporteSaludEmpleado;
                        AporteSaludEmpleado = (drDatos["AporteSaludEmpleado"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["AporteSaludEmpleado"]) : Convert.ToDecimal((double)drDatos["AporteSaludEmpleado"])) : 0;
                        sb.Append(string.Format("{0:0}", AporteSaludEmpleado) +delimitador);
                        decimal AportePensionEmpleado;
                        AportePensionEmpleado = (drDatos["AportePensionEmpleado"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["AportePensionEmpleado"]) : Convert.ToDecimal((double)drDatos["AportePensionEmpleado"])) : 0;
                        sb.Append(string.Format("{0:0}", AportePensionEmpleado) +delimitador);
                        decimal AporteFondoSolidaridad;
                        AporteFondoSolidaridad = (drDatos["AporteFondoSolidaridad"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["AporteFondoSolidaridad"]) : Convert.ToDecimal((double)drDatos["AporteFondoSolidaridad"])) : 0;
                        sb.Append(string.Format("{0:0}", AporteFondoSolidaridad) +delimitador);
                        decimal AportePensionVoluntaria;
                        AportePensionVoluntaria = (drDatos["AportePensionVoluntaria"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["AportePensionVoluntaria"]) : Convert.ToDecimal((double)drDatos["AportePensionVoluntaria"])) : 0;
                        sb.Append(string.Format("{0:0}", AportePensionVoluntaria) +delimitador);
                        decimal RetencionArticulo383;
                        RetencionArticulo383 = (drDatos["RetencionArticulo383"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["RetencionArticulo383"]) : Convert.ToDecimal((double)drDatos["RetencionArticulo383"])) : 0;
                        decimal RetencionArticulo384;
                        RetencionArticulo384 = (drDatos["RetencionArticulo384"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["RetencionArticulo384"]) : Convert.ToDecimal((double)drDatos["RetencionArticulo384"])) : 0;
                        // Both withholding collections are written as one RETE FUENTE field. For
                        // example, 120000 and 30000 are written as 150000.
                        sb.Append(string.Format("{0:0}", RetencionArticulo383 + RetencionArticulo384) +delimitador);
                        decimal CompBancol;
                        CompBancol = (drDatos["CompBancol"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["CompBancol"]) : Convert.ToDecimal((double)drDatos["CompBancol"])) : 0;
                        sb.Append(string.Format("{0:0}", CompBancol) +delimitador);
                        decimal MinComun;
                        MinComun = (drDatos["MinComun"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["MinComun"]) : Convert.ToDecimal((double)drDatos["MinComun"])) : 0;
                        sb.Append(string.Format("{0:0}", MinComun) +delimitador);
                        decimal AhorrosMinCom;
                        AhorrosMinCom = (drDatos["AhorrosMinCom"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["AhorrosMinCom"]) : Convert.ToDecimal((double)drDatos["AhorrosMinCom"])) : 0;
                        sb.Append(string.Format("{0:0}", AhorrosMinCom) +delimitador);
                        decimal AhorroFodecom;
                        AhorroFodecom = (drDatos["AhorroFodecom"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["AhorroFodecom"]) : Convert.ToDecimal((double)drDatos["AhorroFodecom"])) : 0;
                        sb.Append(string.Format("{0:0}", AhorroFodecom) +delimitador);
                        decimal OtrasDeducciones;
                        OtrasDeducciones = (drDatos["OtrasDeducciones"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["OtrasDeducciones"]) : Convert.ToDecimal((double)drDatos["OtrasDeducciones"])) : 0;
                        sb.Append(string.Format("{0:0}", OtrasDeducciones) +delimitador);
                        decimal TotalDeducciones;
                        TotalDeducciones=0;
                        // The deduction total is the KARDDTOTAL collection itself, not a sum of
                        // the deduction fields printed before it.
                        TotalDeducciones = (drDatos["TotalDeducciones"] != DBNull.Value) ? ((certifica) ? ((decimal)drDatos["TotalDeducciones"]) : Convert.ToDecimal((double)drDatos["TotalDeducciones"])) : 0;
                        sb.Append(string.Format("{0:0}", TotalDeducciones) +delimitador);
                        decimal TotalNeto;
                        // Net pay is computed here rather than in SQL. For example, Total 3000000
                        // minus TotalDeducciones 450000 gives 2550000.
                        TotalNeto = Total - TotalDeducciones;
                        sb.Append(string.Format("{0:0}", TotalNeto) +delimitador);

                        // Registro para generar la guía de pago
                        Herramienta.GenerarNodoGuia(drDatos);

                        // Escribo la línea
                        Herramienta.EscribirLinea(sb, true);
                    }                    
                    // The file is closed before it is inserted, and the request is marked
                    // Terminado only after both steps succeed.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    Herramienta.TerminarGeneracionArchivo();                    
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    Herramienta.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
                catch (System.ApplicationException exc)
                {
                    // Both catch blocks do the same work. EventoCatch receives the module code and
                    // the full class name, its result becomes the error state, and the exception
                    // is not rethrown, so the caller returns normally.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, exc, sModulo, (sEspacioNombres + ("." + sNombreClase))));
                }
                catch (Exception exc)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, exc, sModulo, (sEspacioNombres + ("." + sNombreClase))));
                }
                finally
                {
                    // Closes the connection on every path; the using block would also dispose it.
                    if (cnBD.State == ConnectionState.Open)
                        cnBD.Close();
                }
                #endregion
            }           
        }

        #region IArchivosPLanos Members

        /// <summary>
        /// Must run before Ejecutar. It stores the request data, creates the PeticionBD used for
        /// every state change, and deserializes the parameters that both queries read.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);

            // The request is marked in process before the XML is parsed.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // This call is not inside a try, so a parse failure propagates to the caller while the
            // request is still in the Iniciando state.
            oPeticionReporte = (PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);

        }
       #endregion
    }
}
