/*
 * Builds a fixed-width payroll payment file for one liquidation and stores it with a report
 * request, updating the request's status as it goes. Inicializar must run first: it fills the
 * parameter XML, request code and flags that Ejecutar and ResultadoParametro read. With the XML
 * still empty, the first parameter read throws and the request ends in Error. Ejecutar opens one
 * connection and runs one grouped query of net pay per employee. Each valid row becomes one record
 * written through HerramientasReportes, and each invalid row becomes a message line. The file is
 * then terminated, inserted as TXT and the request marked finished.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml;
namespace EvbeLio.Rpt.CL
{
    // ARCHIVO BANCO AGRARIO
    public class BancoAgrarioArchivoV3 : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Single writer for the output file. Every record, every message line and the final insert
        /// go through this one instance. Its calls run in the order: initialize, write lines,
        /// terminate, insert.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept in a field so the finally block in Ejecutar can check its state and close it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes status updates for CodPeticion. Inicializar replaces this instance with a new one
        /// before its first status change.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// CodPeticion and both flags are set only by Inicializar. Until then CodPeticion is 0 and
        /// both flags are false.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Parsed again on every ResultadoParametro call. It stays empty until Inicializar, and
        /// LoadXml rejects an empty string.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Builds the helpers over the same Motor passed to the base class. No database work
        /// happens here.
        /// </summary>
        public BancoAgrarioArchivoV3(Motor MotorBD) : base(MotorBD)
        {

            prcHerramientas = new HerramientasReportes(this.Motor);
            this.bdPeticion = new PeticionBD(this.Motor);
            this.Funcion = new UtilHG();
            this.Util = new UtilRptBD(this.Motor);
        }

        /// <summary>
        /// Takes an object so it fits a one-argument callback. The argument is not used.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string Usuario = "BancoAgrario";
            string sTipo = "BancoAgrario";

            string Separador1 = "|";
            string sMensaje = "";
            string sContador = "0";
            string sValor = "0";

            System.Text.StringBuilder stNota;
            System.Text.StringBuilder stDatos;
            Decimal iContador = 0;

            bool lTipoDocumento = true;
            string ScterEspeciales;
            Decimal Neto;

            //*******************************************************************
            // Inicio la Ejecucion.

            ScterEspeciales = Motor.LeerConfiguracion(101, "N");

            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // bArchivoBase is passed into the file setup here, so Inicializar must already
                    // have set it.
                    prcHerramientas.inicializarGeneracionArchivo(Usuario, sTipo, this.bArchivoBase);

                    // Parameter 3 is the cost-center prefix. It is read before the command is
                    // built because the LIKE value below appends '%' to it.
                    string PCentroCosto = ResultadoParametro(3).ToString();  //Centro Costo

                    // Lazo Recorre Trbajadores
                    using (IDbCommand oComando = Motor.CrearCommand(cnBD))
                    {
                        // The GROUP BY returns one row per employee and bank account. Summed
                        // income is in column 11 and summed deductions in column 12. The EXISTS
                        // clause keeps only rows whose schema, origin and bank fall in the groups
                        // given by parameters 1, 2 and 4. Company data is always read from
                        // CodEmpresa 1.
                        oComando.CommandText = "Select e.CodEmpleado, "
                                             + " e.NumDocumento,"
                                             + " e.CodTipoDocumento,"
                                             + " ev.Empleado,"
                                             + " e.Apellido1,"
                                             + " e.Apellido2,"
                                             + " e.Nombre1,"
                                             + " e.Nombre2,"
                                             + " lb.CodBanco,"
                                             + " lb.TipoCuenta,"
                                             + " lb.NumCuenta,"
                                             + " Sum(s.SumaIngresos), Sum(s.SumaEgresos),"
                                             + " ep.NitEmpresa,"
                                             + " ep.DigitoVerificacion,"
                                             + " e.Direccion, e.Telefono,"
                                             + " ep.Empresa, ep.Direccion,"
                                             + " ep.Telefono"
                                             + " From Empleado_TPP e,"
                                             + " Empleado_VIPP ev,"
                                             + " Vinculacion_TPP v,"
                                             + " VinculacionDet_TPP vd,"
                                             + " LiquidacionBase_TCL lb,"
                                             + " SumIngresosEgresos_VICL s,"
                                             + " Banco_TH b,"
                                             + " Empresa_TPP ep"
                                             + " Where vd.NumVinculacion=lb.NumVinculacion"
                                             + " And vd.VinculacionDet=lb.VinculacionDet"
                                             + " And v.NumVinculacion=lb.NumVinculacion"
                                             + " And e.CodEmpleado=v.CodEmpleado"
                                             + " And ev.CodEmpleado=e.CodEmpleado"
                                             + " And s.CodNomina=lb.CodNomina"
                                             + " And s.NumVinculacion=lb.NumVinculacion"
                                             + " And b.CodBanco=lb.CodBanco"
                                             + " And ep.CodEmpresa=1"
                                             + " And lb.CodNomina=" + Motor.CrearParam(oComando, "Liquidacion")
                                             + " And vd.CodCentroCosto like " + Motor.CrearParam(oComando, "CentroCosto")
                                             + " And Exists("
                                             + " Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg "
                                             + " Where eg.CodEsquema=vd.CodEsquema "
                                             + " And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco "
                                             + " And eg.CodEsquemaGrupo=" + Motor.CrearParam(oComando, "Esquemas")
                                             + " And gp.CodGrupoProcedencia=" + Motor.CrearParam(oComando, "Procedencias")
                                             + " And bg.CodBancoGrupo=" + Motor.CrearParam(oComando, "BancoGrupo")
                                             + " ) Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado,"
                                             + " e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta,"
                                             + " lb.NumCuenta, ep.NitEmpresa, ep.DigitoVerificacion, e.Direccion, e.Telefono,"
                                             + " ep.Empresa, ep.Direccion, ep.Telefono";

                        //Parametros
                        Motor.ValorParam(oComando, "Liquidacion", ResultadoParametro(0));
                        // This is a prefix match: a center of 01 also matches 0105. An empty
                        // parameter gives '%', which keeps every non-null cost center.
                        Motor.ValorParam(oComando, "CentroCosto", PCentroCosto + "%");
                        Motor.ValorParam(oComando, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(oComando, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(oComando, "BancoGrupo", ResultadoParametro(4));

                        using (IDataReader drDatos = oComando.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                            // Parameter 5 is one free text written in the note field of every
                            // record.
                            string nota = ResultadoParametro(5).ToString();

                            while (drDatos.Read())
                            {
                                // The name is built as Apellido1 Apellido2 Nombre1 Nombre2 with
                                // single spaces. The outer Trim drops spaces left by an empty
                                // first or last part, but an empty middle part still leaves a
                                // double space.
                                string descripcion = (drDatos.GetValue(4).ToString().Trim() + " " + drDatos.GetValue(5).ToString().Trim() + " " + drDatos.GetValue(6).ToString().Trim() + " " + drDatos.GetValue(7).ToString().Trim()).Trim();

                                // A fresh builder and a reset flag for each row keep a failure on
                                // one employee from carrying over to the next.
                                stNota = new System.Text.StringBuilder();
                                lTipoDocumento = true;
                                iContador += 1;
                                // Status is written on the first row and then on every 500th (rows
                                // 1, 500, 1000…), so large payrolls cause only a few status
                                // writes.
                                if (iContador == 1 || iContador % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iContador.ToString());

                                // Both the account number (column 10) and the document number
                                // (column 1) are checked. When both fail, the second message
                                // overwrites the first, so only the document message is written.
                                if (!Validar.EsNumero(drDatos.GetValue(10).ToString()))
                                {
                                    lTipoDocumento = false;
                                    sMensaje = "El campo cuenta debe ser numerico, por favor verificar datos. Empleado=" + drDatos.GetValue(0)?.ToString();
                                }

                                if (!Validar.EsNumero(drDatos.GetString(1)))
                                {
                                    lTipoDocumento = false;
                                    sMensaje = "El campo numdocumento debe ser numerico, por favor verificar datos. Empleado=" + drDatos.GetValue(0)?.ToString();
                                }

                                if (lTipoDocumento == true)
                                {
                                    // Net pay is income minus deductions with the decimals cut
                                    // off, not rounded: 1500.75 - 200.30 = 1300.45 becomes 1300. A
                                    // null sum becomes an empty string, which Decimal.Parse
                                    // rejects, so the whole run ends in the catch block.
                                    Neto = Decimal.Parse(drDatos.GetValue(11).ToString()) - Decimal.Parse(drDatos.GetValue(12).ToString());
                                    Neto = Decimal.Truncate(Neto);

                                    // Fields are appended in a fixed order with requested widths
                                    // 4, 15, 1, 17, 1, 30, 12 plus '.00', and 42, which add up to
                                    // 125 characters. Document type and account type are
                                    // translated through the BANAGRA_TIPODOC and BANAGRTIPCUENT
                                    // alias lists, with "0" as the third argument.
                                    stNota.Append(Funcion.LPad(drDatos.GetValue(8).ToString(), 4, '0'));  //Codigo Banco 

                                    stNota.Append(Funcion.LPad(drDatos.GetValue(1).ToString(), 15, ' '));  //Numero Cedula/Nit

                                    //Tipo de Documento
                                    stNota.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", drDatos.GetValue(2).ToString(), "0"), 1, '0'));

                                    stNota.Append(Funcion.LPad(drDatos.GetValue(10).ToString(), 17, ' '));  //Nro de Cuenta

                                    //Tipo de Cuenta
                                    stNota.Append(Funcion.LPad(Util.AliasNumero("BANAGRTIPCUENT", drDatos.GetValue(9).ToString(), "0"), 1, '0'));

                                    // Only the name and the note are padded on the right. The net
                                    // that follows always ends in the literal '.00' because Neto
                                    // is already a whole number.
                                    stNota.Append(Funcion.RPad(descripcion, 30, ' '));  //Descripcion (Nombres y apellidos)

                                    //Valor neto (12 parte entera + ".00") 
                                    stNota.Append(Funcion.LPad(Neto.ToString(), 12, ' ') + ".00");

                                    stNota.Append(Funcion.RPad(nota, 42, ' '));  //Nota
                                    
                                    // Replacement runs on the finished record just before writing,
                                    // and only when Inicializar enabled it.
                                    if (bCterEspeciales)
                                        stNota = prcHerramientas.ReemplazarCaracteresEspeciales(stNota);
                                    // Receives the reader on its current row, so it has to run
                                    // before the next Read moves the reader.
                                    prcHerramientas.GenerarNodoGuia(drDatos);
                                    // The returned counter is ignored and 0 is passed each time.
                                    // The Av Villas file instead threads a running value through
                                    // this call.
                                    prcHerramientas.EscribirLinea(stNota, true, false, 0);
                                    
                                }
                                else
                                {
                                    // An invalid row is not dropped silently: its message becomes
                                    // a line of the output file in place of the record.
                                    ErrorControlado(sMensaje);
                                }
                            }
                        }
                    }


                    // Terminate, insert and the final Terminado status run in this order inside
                    // the try. A failure in any of them leaves the request in Error instead of
                    // Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                   
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here, including a missing XML parameter or a bad number. It
                // is logged, its full text is stored as the request's error status, and the
                // partial file is not inserted.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open at this point.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        
      
        /// <summary>
        /// Writes the message as a plain line with the same arguments used for a record, so it
        /// appears in sequence among the records.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder stMensaje = new System.Text.StringBuilder(Mensaje);

            prcHerramientas.EscribirLinea(stMensaje, true, false, 0);
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the XML, request code and flags in the fields
        /// Ejecutar and ResultadoParametro read, and immediately sets the request status to
        /// Proceso.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            this.bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        // 2016/01/27 - Leer Resultado de Parametro del XML
        private object ResultadoParametro(int iIndex)
        {
            // Returns the value of the zero-based iIndex-th Param under PeticionReporte/Params.
            // TipoDato F yields a DateTime parsed from yyyy/MM/dd, such as 2020/03/15; any other
            // type yields the raw text. Cod must parse as a decimal or the call throws. An index
            // past the last Param also throws, and Ejecutar's catch turns that into an Error
            // status.
            decimal iCod;
            object oValor;
            string TipoDato;
            var Xdoc = new XmlDocument();
            Xdoc.LoadXml(sParamXML);
            XmlNode xNodoReporte = Xdoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xNodoParamentro = xNodoReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(xNodoParamentro.SelectSingleNode("Cod").InnerText);
            TipoDato = xNodoParamentro.SelectSingleNode("TipoDato").InnerText.ToString();
            if (TipoDato == "F")
                oValor = DateTime.ParseExact(xNodoParamentro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null); else
                oValor = xNodoParamentro.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }

   
    }

}
