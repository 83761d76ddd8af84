/*
 * Writes a semicolon-separated text file with one line per employee whose employment detail
 * overlaps a chosen half-year, using database functions to turn stored codes into the values each
 * column expects. Inicializar stores the parameters XML, the request code and the flags, and must
 * run first, because Ejecutar reads the year, semester and scheme group from that XML by position
 * through ResultadoParametro. Ejecutar opens a connection, starts the file and streams one query,
 * writing each row through HerramientasReportes. It then stores the file and marks the request
 * finished, or on failure records the error text. No header line is written.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class MENAnexo3Archivo1 : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG funcion;
        private long CodPeticion;
        private bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Set by Inicializar and parsed again on each ResultadoParametro call.
        /// </summary>
        private string sParamXML = "";

        public MENAnexo3Archivo1(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            funcion = new UtilHG();
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string NomArchivo = "MENAnexo3Archivo1";
            string Titulo = "MENAnexo3Archivo1";
            string sep = ";";
            long FilaActualGuia = 0;
            StringBuilder QRYS = new StringBuilder();
            string Anio;
            string Semestre;
            decimal FilaActual = 0;

            try
            {
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(NomArchivo, Titulo, bArchivoBase);
                    // Year and semester are kept as text for the first two fields of every line;
                    // the query binds its own values below.
                    Anio = ResultadoParametro(0).ToString();
                    Semestre = ResultadoParametro(1).ToString();
                    // The command is created without a connection; cnBD is attached just before it
                    // runs.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Semester 1 gives the period 01/01 to 30/06 of Anio, and any other value
                        // gives 01/07 to 31/12. Those bounds feed the status and salary-supplement
                        // functions and the detail selection. coddepartamento is left-padded to
                        // two digits, so 5 becomes 05. codareatecnica example: with a cargo type
                        // other than 2 and a null CodAreaEducativa (22), a null
                        // CodAreaEducativaTecnica becomes 11, then 10, so otro is 'Otras'. A
                        // CodAreaEducativa other than 22 gives 11 and a blank otro.
                        cmd.CommandText =
                        " Select " +
                        " lpad(Ciu.CodDepartamento,2,'0') as coddepartamento, decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)) as codciudad, AliasNumero_FRTH('R16606TIPODOC',Emp.CodTipoDocumento) as codtipodocumento, Emp.NumDocumento as numdocumento, to_Char(Emp.FechaNacimiento,'dd/mm/yyyy') as fechanacimiento, substr(trim(Emp.Apellido1),1,50) as apellido1, substr(trim(Emp.Apellido2),1,50) as apellido2, substr(trim(Emp.Nombre1),1,50) as nombre1, substr(trim(Emp.Nombre2),1,50) as nombre2, Emp.Sexo as sexo, to_Char(Vin.FechaIngresoEmpresa,'dd/mm/yyyy') as fechaingreso, nvl(AliasNumero_FRTH('R16606NIVELEDUC',VDe.CodNivelEducacion),0) as codniveleducacion, Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,1) as ubicacion, Car.CodCargoTipo as cargotipo, decode(Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,1),1,CCo.CodAlterno,0) as coddane, decode(Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,1),1,nvl(CCo.Zona,3),3) as zona, decode(VDe.CodArea,3,2,VDe.CodArea) as codarea, VDe.CodNivelContratacion as codnivelcontratacion, Car.CodCargoClase as cargonombre, decode(VDe.CodSituacionLaboral,3,4,5) as encomision, " +
                        " StatusAmenaza_FRTH(Emp.CodEmpleado,1,decode(" + Motor.CrearParam(cmd, "Semestre") + ",1,to_date('01/01/'||" + Motor.CrearParam(cmd, "Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')),decode(" + Motor.NombreParam("Semestre") + ",1,to_date('30/06/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'))) as statusamenaza, " +
                        " StatusAmenaza_FRTH(Emp.CodEmpleado,2,decode(" + Motor.NombreParam("Semestre") + ",1,to_date('01/01/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')),decode(" + Motor.NombreParam("Semestre") + ",1,to_date('30/06/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'))) as statusfecha, VDe.Grado as grado, " +
                        " Sobresueldo_FRTH(VDe.NumVinculacion,decode(VDe.CodEncargo,null,VDe.CodCargoEmpresa,VDe.CodEncargo),VDe.CodEsquema,decode(" + Motor.NombreParam("Semestre") + ",1,to_date('01/01/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')),decode(" + Motor.NombreParam("Semestre") + ",1,to_date('30/06/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'))) as sobresueldo, nvl(VDe.CodNivelDicta,5) as niveleducativo, nvl(Emp.CodEtnia,4) as etnia, decode(Car.CodCargoTipo,2,22, nvl(VDe.CodAreaEducativa,22)) as codareaensenanza, decode(Car.CodCargoTipo,2,11, decode(nvl(VDe.CodAreaEducativa,22),22,decode(nvl(VDe.CodAreaEducativaTecnica,11),11,10,VDe.CodAreaEducativaTecnica),11)) as codareatecnica, decode(decode(Car.CodCargoTipo,2,11, decode(nvl(VDe.CodAreaEducativa,22),22,decode(nvl(VDe.CodAreaEducativaTecnica,11),11,10,VDe.CodAreaEducativaTecnica),11)),10,'Otras',' ') as otro " +
                        "FROM  Ciudad_TH Ciu, Empresa_TPP e, Empleado_TPP Emp, Vinculacion_TPP Vin, VinculacionDet_TPP VDe,CargoEmpresa_TPP CEm,Cargo_TPP Car, CentroCosto_TPP CCo " +
                        "Where  " +
                            "Emp.CodEmpleado = VDe.CodEmpleado " +
                            "And Vin.NumVinculacion = VDe.NumVinculacion " +
                            "And CEm.CodCargoEmpresa = VDe.CodCargoEmpresa " +
                            "And Car.CodCargo = CEm.CodCargo " +
                            "And CCo.CodCentroCosto = VDe.CodCentroCosto " +
                            "And Ciu.CodCiudad = e.CodCiudad " +
                            "And Exists(Select * From EsquemaGrupoDet_TCL d Where d.CodEsquema = VDe.CodEsquema And d.CodEsquemaGrupo = " + Motor.CrearParam(cmd, "Esquemas") + ") " +
                            "And VDe.FechaIni = (Select max(v2.FechaIni) From VinculacionDet_TPP v2 Where v2.NumVinculacion = VDe.NumVinculacion And v2.FechaIni <= " +
                            "decode(" + Motor.NombreParam("Semestre") + ",1,to_date('30/06/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) " +
                            "And (v2.FechaFin >= " +
                            "decode(" + Motor.NombreParam("Semestre") + ",1,to_date('01/01/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) " +
                            "Or v2.FechaFin is null) " +
                            "And v2.FechaIni is not null)";
                        // The XML parameters are positional: 0 year, 1 semester, 2 scheme group.
                        // The WHERE keeps the detail row with the latest FechaIni for its
                        // vinculación that starts by the semester end and ends on or after the
                        // semester start, or has no end.
                        Motor.ValorParam(cmd, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Semestre", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        // Required here because the command was created without a connection.
                        cmd.Connection = cnBD;
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                FilaActual += 1;
                                // Status is updated on the first row and on every 500th row.
                                if (FilaActual == 1 || (FilaActual % 500) == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + FilaActual);
                                // One builder is cleared and reused for each row; if
                                // ReemplazarCaracteresEspeciales returns a different builder, that
                                // one is reused from then on.
                                QRYS.Clear();
                                QRYS.Append(Anio + sep);
                                QRYS.Append(Semestre + sep);
                                // GetValue returns DBNull for database nulls, and its text is
                                // empty, so null columns become empty fields.
                                QRYS.Append(dr.GetValue(0)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(1)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(2)?.ToString() + sep);
                                // The document number, the DANE code (column 14) and the
                                // contracting level (column 17) go through funcion.VerificarLength
                                // with limits 12, 12 and 1, plus a message naming the field and
                                // its value.
                                QRYS.Append(funcion.VerificarLength(dr.GetValue(3).ToString(), 12, "ERROR en numdocumento:" + dr.GetValue(3)?.ToString()) + sep);
                                QRYS.Append(dr.GetValue(4)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(5)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(6)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(7)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(8)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(9)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(10)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(11)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(12)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(13)?.ToString() + sep);
                                QRYS.Append(funcion.VerificarLength(dr.GetValue(14).ToString(), 12, "ERROR en coddane:" + dr.GetValue(14)?.ToString()) + sep);
                                QRYS.Append(dr.GetValue(15)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(16)?.ToString() + sep);
                                QRYS.Append(funcion.VerificarLength(dr.GetValue(17).ToString(), 1, "ERROR en tipo vinculacion:" + dr.GetValue(17)?.ToString()) + sep);
                                QRYS.Append(dr.GetValue(18)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(19)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(20)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(21)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(22)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(23)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(24)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(25)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(26)?.ToString() + sep);
                                QRYS.Append(dr.GetValue(27)?.ToString() + sep);
                                // The last column, otro, is padded by funcion.LPad to 24
                                // characters with spaces and, unlike every earlier field, has no
                                // separator after it.
                                QRYS.Append(funcion.LPad(dr.GetValue(28).ToString(),24,' '));
                                if (bCterEspeciales) QRYS = prcHerramientas.ReemplazarCaracteresEspeciales(QRYS);
                                prcHerramientas.GenerarNodoGuia(dr);
                                FilaActualGuia = prcHerramientas.EscribirLinea(QRYS, true, false, FilaActualGuia);
                            }
                        }
                    }
                    // Reached only after the reader finishes; the file is closed, stored as TXT
                    // for the request, and the request marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Errors from the XML parameters, the query or the functions it calls land here,
                // and the request status receives the full exception text. Storing the file is
                // skipped when the failure comes before it.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        // inicializa el objeto con parametros del reporte
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // Stores the values Ejecutar reads, recreates bdPeticion and marks the request in
            // process immediately.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        // solicita el valor del parametro segun el indice ingresado
        private Object ResultadoParametro(Int32 iIndex)
        {
            // Parses the XML on every call and takes the Param at position iIndex under the first
            // PeticionReporte's Params element; a missing node or an out-of-range index makes a
            // later access throw. Cod must parse as a decimal, and its value is not used
            // afterwards. TipoDato F returns a DateTime parsed exactly as yyyy/MM/dd; any other
            // type returns the text.
            decimal CodParametro;
            object Resultado;
            string Tipo;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            System.Xml.XmlNode NodoRaiz = doc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode params_Renamed = NodoRaiz.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            System.Xml.XmlNode Param = params_Renamed;
            CodParametro = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            Tipo = Param.SelectSingleNode("TipoDato").InnerText.ToString();
            if (Tipo == "F")
                Resultado = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = Param.SelectSingleNode("Valor").InnerText.ToString();
            return Resultado;
        }
    }
}
