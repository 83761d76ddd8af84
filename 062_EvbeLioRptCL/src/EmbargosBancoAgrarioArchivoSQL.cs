/*
 * Builds a fixed-width text file of embargo amounts taken from payroll liquidations and attaches
 * it to a report request. Inicializar must run first: it stores the request's parameter XML, the
 * request code and two flags, and marks the request as in process. Ejecutar opens one connection
 * and writes one header line per company row, then one detail line per grouped embargo, each laid
 * out by format 1, 2 or 3 read from parameter 6. It then calls SobreEscribir with the detail
 * count, stores the file and marks the request finished. Any exception instead marks the request
 * as failed.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using SpreadsheetLight;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Rpt.CL
{
    public class EmbargosBancoAgrarioArchivoSQL : BaseBD, IArchivosPLanos    
    {
        /// <summary>
        /// Builds the output file: it starts the file, writes and counts lines, overwrites header
        /// content, finishes the file and stores it against the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar so that the finally block can still check and
        /// close it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Updates the request's state; Inicializar replaces the instance created in the
        /// constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// Request whose state is changed and to which the finished file is attached; set only by
        /// Inicializar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;

        // para los parametros de entrada de los procesos
        string sParamXML = "";

        /// <summary>
        /// The same Motor goes to the base class and to both helpers, so they all share one
        /// database engine.
        /// </summary>
        public EmbargosBancoAgrarioArchivoSQL(Motor MotorBD) :
            base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        #region IArchivosPLanos Members
        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sArchivo = "EmbargosBancoAgrarioArchivo"; // COmbinar con HG_ReporteTipo.Archivo
            string sEntidad = "EmbargosBancoAgrario"; // Tabla o Vista que participa en el reporte, en el FROM del SQL
            string cuenta_alterna;
            StringBuilder sbLinea = new StringBuilder();
            long lContLin = 0;
            int iFormato = 0;
            decimal iValorEmbargo;
            iValorEmbargo = 0;

            // Configuration 102 defaults to "N"; only the exact value "S" changes the first field
            // of each detail line.
            cuenta_alterna = Motor.LeerConfiguracion(102, "N");
            

            // Counts detail rows only, not header rows; the total is written back into the file at
            // the end.
            int num_registros_array = 0;    

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must run before any line is written, because it decides where the file goes.
                    prcHerramientas.inicializarGeneracionArchivo(sArchivo, sEntidad, bArchivoBase); // para determinar el path del archivo

                    // Parameter 6 selects the layout. A non-numeric value throws and the request
                    // ends in Error; any number other than 1, 2 or 3 appends no fields, yet an
                    // empty line is still written for each row.
                    iFormato = int.Parse(ResultadoParametro(6).ToString());

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Header query; the reader is read by position: 0 and 1 are joined as the
                        // company tax id and check digit, 2 is the company name.
                        cmd.CommandText = " Select " +
                             "nitempresa, digitoverificacion, empresa " +
                             "From	" +
                             "Empresa_TPP"; 

                        cmd.Connection = cnBD;
                        using (IDataReader rd = cmd.ExecuteReader())                        
                         {
                             while (rd.Read())
                             {

                                 // One builder is reused for every line, so it is cleared before
                                 // each row.
                                 sbLinea.Remove(0, sbLinea.Length);
                                 if (iFormato == 1)
                                 {

                                     // Format 1 header: 23 spaces, ten pipes, 40 spaces, "3 " with
                                     // a trailing space, tax id plus check digit left-padded to
                                     // 10, 12 spaces, name right-padded to 40, then 51 spaces.
                                     sbLinea.Append(Funcion.LPad(" ", 23, ' '));
                                     // Padding "|" to width 10 with '|' yields ten pipes, the same
                                     // width as the count written by SobreEscribir after the
                                     // detail lines.
                                     sbLinea.Append("|".PadLeft(10, '|'));
                                     sbLinea.Append(Funcion.LPad(" ", 40, ' '));
                                     sbLinea.Append("3 ");                            //el 3
                                     sbLinea.Append(Funcion.LPad(rd.GetValue(0).ToString()+rd.GetValue(1).ToString(), 10, ' '));
                                     sbLinea.Append(Funcion.LPad(" ", 12, ' '));
                                     sbLinea.Append(Funcion.RPad(rd.GetValue(2).ToString(), 40, ' '));
                                     sbLinea.Append(Funcion.LPad(" ", 51, ' '));
                                 }
                                 if (iFormato == 2)
                                 {

                                     // Format 2 differs from format 1: "3" has no trailing space,
                                     // tax id and check digit are right-padded to 11, and the
                                     // trailing filler is 40 spaces.
                                     sbLinea.Append(Funcion.LPad(" ", 23, ' '));
                                     sbLinea.Append(Funcion.LPad("|", 10, '|'));
                                     sbLinea.Append(Funcion.LPad(" ", 40, ' '));
                                     sbLinea.Append("3");                            //el 3
                                     sbLinea.Append(Funcion.RPad(rd.GetValue(0).ToString() + rd.GetValue(1).ToString(), 11, ' '));
                                     sbLinea.Append(Funcion.LPad(" ", 12, ' '));
                                     sbLinea.Append(Funcion.RPad(rd.GetValue(2).ToString(), 40, ' '));
                                     sbLinea.Append(Funcion.LPad(" ", 40, ' '));
                                 }
                                 if (iFormato==3)
                                 {

                                     // Format 3 is like format 1, but "3" has no trailing space
                                     // and the tax id and check digit are left-padded to 11.
                                     sbLinea.Append(Funcion.LPad(" ", 23, ' '));
                                     sbLinea.Append("|".PadLeft(10, '|'));
                                     sbLinea.Append(Funcion.LPad(" ", 40, ' '));
                                     sbLinea.Append("3");                            //el 3
                                     sbLinea.Append(Funcion.LPad(rd.GetValue(0).ToString() + rd.GetValue(1).ToString(), 11, ' '));
                                     sbLinea.Append(Funcion.LPad(" ",12, ' '));
                                     sbLinea.Append(Funcion.RPad(rd.GetValue(2).ToString(), 40, ' '));
                                     sbLinea.Append(Funcion.LPad(" ",51,' '));

                                 }
                                 // The replacement returns a builder that is assigned back, so
                                 // later appends and clears act on that one.
                                 if (bCterEspeciales)
                                     sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                 prcHerramientas.GenerarNodoGuia(rd);
                                 // Header lines pass true as the third argument; the return value
                                 // becomes the running line counter for the next call.
                                 lContLin = prcHerramientas.EscribirLinea(sbLinea, true /*Trim*/, true, lContLin);
                             }                         
                         }
                    }


                    // Detail query: sums liquidation values per embargo. It keeps only periodic
                    // novelties with Origen 2 that are linked to the embargo through DetOrigen,
                    // whose liquidation is dated on or after the novelty start and starts no later
                    // than its end, or has no end when FechaFin is null.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {

                        // The reader is read by position, so the select list order must not
                        // change: 0 is the empty rank literal, 1 the court's CodAlterno, 2 embargo
                        // type, 3 reference, 4 court third party, 5 EsCuentaDemandante, 6 the
                        // summed amount, 7 and 8 the claimant's document type and number, 9 and 10
                        // the employee's, 11 to 16 the names, 17 the claimant's account number.
                        cmd.CommandText = "select ''  as rank, TerJ.CodAlterno, Emb.CodEmbargoTipo, Emb.Referencia, Emb.CodTerceroJuzgado, Emb.EsCuentaDemandante, Sum(Liq.Valor), dbo.AliasNumero_FRTH('EMBARTIPODOC',Emb.TipoDoc), Emb.NumDocDemandante, dbo.AliasNumero_FRTH('EMBARTIPODOC',Emp.CodTipoDocumento), Emp.NumDocumento, "+
                                          "Emb.ApellidosDemandante, Emb.NombresDemandante, Emp.Apellido1,Emp.Apellido2, Emp.Nombre1,Emp.Nombre2, Emb.NumeroCuenta " +
                             "From " +
                             "Empleado_TPP Emp, Liquidacion_TCL Liq, EsquemaGrupoDet_TCL EGd, EsquemaGrupo_TCL EGr, " +
                             "GrupoProcedenciaDet_TCL GPd, GrupoProcedencia_TCL GPr, Terceros_TCL Ter, Terceros_TCL TerJ, " +
                             "NovPeriodica_TCL NPe, (Embargo_TCL Emb left join CuentaTipo_TPP CTi on Emb.TipoCuenta=CTi.CodCuentaTipo) " +
                             "Where " +
                             "Emp.CodEmpleado = Liq.CodEmpleado " +
                         "And Emb.NumVinculacion = Liq.NumVinculacion " +
                         "And EGd.CodEsquema = Liq.CodEsquema " +
                         "And EGr.CodEsquemaGrupo = EGd.CodEsquemaGrupo " +
                         "And GPd.CodProcedencia = Liq.CodProcedencia " +
                         "And GPr.CodGrupoProcedencia = GPd.CodGrupoProcedencia " +
                         "And Ter.CodTercero = Emb.CodTercero " +
                         "And TerJ.CodTercero = Emb.CodTerceroJuzgado " +
                         "And NPe.NumVinculacion = Liq.NumVinculacion " +
                         "And Liq.CodConcepto = NPe.CodConcepto " +
                         "And NPe.Origen = 2 " +
                         "And Emb.NumEmbargo = NPe.DetOrigen " +
                         "And Liq.Fecha >= NPe.FechaIni " +
                         "And ((Liq.FechaIni <= NPe.FechaFin) Or (NPe.FechaFin is null)) " +
                         "And Liq.CodNomina = " + Motor.CrearParam(cmd, "Liquidacion") + " " +
                         "And EGr.CodEsquemaGrupo = " + Motor.CrearParam(cmd, "Esquemas") + " " +
                         "And GPr.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "Procedencias") + " " +
                         "And Emb.CodTercero = " + Motor.CrearParam(cmd, "Tercero") + " " +
                         "Group by TerJ.CodAlterno, Emb.CodEmbargoTipo, Emb.Referencia, Emb.CodTerceroJuzgado, Emb.EsCuentaDemandante, Emb.NumeroCuenta, Emb.TipoDoc, Emb.NumDocDemandante, Emp.CodTipoDocumento, Emp.NumDocumento, Emb.ApellidosDemandante, Emb.NombresDemandante, Emp.Apellido1,Emp.Apellido2, Emp.Nombre1,Emp.Nombre2" +
                         " order by Emp.NumDocumento";
                        // Parameter names must match those created inside CommandText; request
                        // parameters 0 to 3 supply the payroll, the third party, the schema group
                        // and the source group.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Tercero", ResultadoParametro(1));
                        cmd.Connection = cnBD;
                        using (IDataReader rd = cmd.ExecuteReader())
                        {

                            while (rd.Read())
                            {

                                // Incremented before formatting, so every row the reader returns
                                // is counted, whatever the format.
                                num_registros_array++;
                                sbLinea.Remove(0, sbLinea.Length);
                                // A null sum reads as DBNull, whose text is empty, so
                                // decimal.Parse throws and the request ends in Error. Parsing
                                // follows the current culture.
                                iValorEmbargo = decimal.Parse(rd.GetValue(6).ToString());
                                // The cents are dropped, not rounded: 1234.99 becomes 1234, later
                                // written as 0000000001234.00 because the field is 13 zero-padded
                                // digits plus a fixed ".00".
                                iValorEmbargo = decimal.Truncate(iValorEmbargo);
                                
                                
                                if (iFormato == 1)
                                {
                                    

                                    // Column 0 is the empty rank literal. With "S" a leading "5"
                                    // plus width 5 gives the same six-character width as the plain
                                    // branch.
                                    if (cuenta_alterna=="S")
                                    {
                                        sbLinea.Append("5" + Funcion.LPad(rd.GetValue(0).ToString(), 5, '0'));
                                    }
                                    else
                                    {
                                        sbLinea.Append(Funcion.LPad(rd.GetValue(0).ToString(), 6, '0'));
                                    }
                                    // Parameter 4 comes back as a DateTime when its type is F; it
                                    // is turned into text, parsed again and written as eight
                                    // yyyyMMdd digits.
                                    sbLinea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));
                                    // Parameter 5 is zero-padded to 4 characters.
                                    sbLinea.Append(Funcion.LPad(ResultadoParametro(5).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 1, "0").ToString(), 4, '0'));
                                    // The embargo type is appended without padding, so the width
                                    // of this field is the length of the stored value.
                                    sbLinea.Append(Funcion.Nvl(rd, 2, "0"));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 3, "0").ToString(), 10, '0'));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(4).ToString(), 12, '0'));
                                    // Decode receives EsCuentaDemandante with "N" and null each
                                    // paired with 0, and the claimant's account number as the last
                                    // argument; the result is zero-padded to 12.
                                    sbLinea.Append(Funcion.LPad(Funcion.Decode(rd.GetValue(5), "N", 0, null, 0, rd.GetValue(17)).ToString(), 12, '0'));
                                    sbLinea.Append(Funcion.LPad(iValorEmbargo.ToString(), 13, '0')+".00"); //aca es donde va el valor del embargo
                                    // Claimant document type alias, padded to width 1.
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 7, "0").ToString(), 1, '0'));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(8).ToString(), 11, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 9, "0").ToString(), 1, '0'));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(10).ToString(), 11, '0'));
                                    // Claimant surnames and given names, then the employee's two
                                    // surnames and two given names, each joined by a space; every
                                    // name field is trimmed and right-padded to 20.
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(11).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(12).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(13).ToString().Trim() + " " + rd.GetValue(14).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(15).ToString().Trim() + " " + rd.GetValue(16).ToString().Trim(), 20, ' '));
                                }

                                if (iFormato == 2)
                                {
                                    // Format 2 matches format 1 except that the reference is
                                    // right-padded with spaces instead of zero-padded.
                                    if (cuenta_alterna == "S")
                                    {
                                        sbLinea.Append("5" + Funcion.LPad(rd.GetValue(0).ToString(), 5, '0'));
                                    }
                                    else
                                    {
                                        sbLinea.Append(Funcion.LPad(rd.GetValue(0).ToString(), 6, '0'));
                                    }
                                    sbLinea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));
                                    sbLinea.Append(Funcion.LPad(ResultadoParametro(5).ToString(),4,'0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 1, "0").ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Nvl(rd, 2, "0"));
                                    // A null reference becomes a single space here instead of "0".
                                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(rd, 3, " ").ToString(), 10, ' '));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(4).ToString(), 12, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Decode(rd.GetValue(5), "N", 0, null, 0, rd.GetValue(17)).ToString(), 12, '0'));
                                    sbLinea.Append(Funcion.LPad(iValorEmbargo.ToString(), 13, '0') + ".00"); //aca es donde va el valor del embargo
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 7, "0").ToString(), 1, '0'));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(8).ToString(), 11, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 9, "0").ToString(), 1, '0'));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(10).ToString(), 11, '0'));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(11).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(12).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(13).ToString().Trim() + " " + rd.GetValue(14).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(15).ToString().Trim() + " " + rd.GetValue(16).ToString().Trim(), 20, ' '));
                                }

                                if (iFormato == 3)
                                {
                                    if (cuenta_alterna == "S")
                                    {
                                        sbLinea.Append("5" + Funcion.LPad(rd.GetValue(0).ToString(), 5, '0'));
                                    }
                                    else
                                    {
                                        sbLinea.Append(Funcion.LPad(rd.GetValue(0).ToString(), 6, '0'));
                                    }
                                    sbLinea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));
                                    sbLinea.Append(Funcion.LPad(ResultadoParametro(5).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 1, "0").ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Nvl(rd, 2, "0"));
                                    // Format 3 pads the reference, the court third party, the
                                    // account field and both document numbers with spaces instead
                                    // of zeros, and Decode yields " " instead of 0 for "N" or
                                    // null.
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 3, "0").ToString(),10,' '));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(4).ToString(), 12, ' '));
                                    sbLinea.Append(Funcion.LPad(Funcion.Decode(rd.GetValue(5), "N", " ", null, " ", rd.GetValue(17)).ToString(), 12, ' '));
                                    sbLinea.Append(Funcion.LPad(iValorEmbargo.ToString(), 13, '0') + ".00"); //aca es donde va el valor del embargo
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 7, "0").ToString(), 1, '0'));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(8).ToString(), 11, ' '));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(rd, 9, "0").ToString(), 1, '0'));
                                    sbLinea.Append(Funcion.LPad(rd.GetValue(10).ToString(), 11, ' ')); 
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(11).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(12).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(13).ToString().Trim() + " " + rd.GetValue(14).ToString().Trim(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(rd.GetValue(15).ToString().Trim() + " " + rd.GetValue(16).ToString().Trim(), 20, ' '));
                                }


                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(rd);
                                // Detail lines pass false as the third argument, unlike header
                                // lines.
                                lContLin = prcHerramientas.EscribirLinea(sbLinea, true /*Trim*/, false, lContLin);
                            }
                        }
                    }

                    // The count is written back only for formats 1 to 3; other values leave the
                    // file as written.
                    if (iFormato==1 || iFormato==2 || iFormato == 3)
                    {
                       
                        // The detail count is left-padded to 10 characters, the width of the pipe
                        // run in the header layouts.
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(((Int32)(num_registros_array)).ToString(), 10, ' '));
                        
                    }


                    // The file is finished before it is stored and before the request is marked
                    // Terminado; a failure in any of these three steps lands in the catch.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The full exception text, stack included, is saved as the request's error
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it was created and is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: without it the parameter XML is empty, the first
        /// parameter lookup throws, and the request code used for state changes is 0.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the one built in the constructor before the request is
            // marked Proceso.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        /// <summary>
        /// Parses the whole parameter XML again on every call and returns the iIndex-th Param under
        /// the first PeticionReporte/Params. It returns a DateTime when TipoDato is "F", otherwise
        /// the Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal CodParametro;
            object oRet;
            string sTipo;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode NodoPeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
            // iIndex is a zero-based position among the Param elements; an index past the end
            // yields null and the next line throws.
            XmlNode NodoParametro = NodoPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal even though only TipoDato and Valor shape the result;
            // otherwise the call throws.
            CodParametro = decimal.Parse(NodoParametro.SelectSingleNode("Cod").InnerText);
            sTipo = NodoParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type F values must match yyyy/MM/dd exactly; the null provider means the current
            // culture is used.
            if (sTipo == "F")
                oRet = DateTime.ParseExact(NodoParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRet = NodoParametro.SelectSingleNode("Valor").InnerText.ToString();
            return oRet;
        }
    }
}
