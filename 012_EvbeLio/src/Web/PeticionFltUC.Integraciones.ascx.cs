/*
 * Sends the file stored for one grid request to the external integration named by its row: cell 2
 * gives the request id, cell 8 the integration family and cell 7 the operation code. The file is
 * loaded once into a MemoryStream and read through one shared StreamReader, so whichever branch
 * reads it uses it up. Each branch splits semicolon-separated lines in its own column layout,
 * calls a service or process class, and records the outcome with PeticionBD.CambiarEstado. Family
 * branches exclude each other. The bank-report, CPRO and aportes checks on cell 7 run afterwards
 * whatever the family.
 */
#region Librerías

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun.Entidades;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using static EvbeLio.HG.Modelo.RespuestaLiquidacionCartera;
using EvbeLio.LP.Prc;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Serialization;

#endregion

namespace EvbeLio.Web
{
    public partial class PeticionFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        /// <summary>
        /// Async void click handler for the send button of a grid row. The row is reached as
        /// sender.Parent.Parent, which requires the button to sit directly inside a cell of a
        /// DataGridItem. Any other control tree makes the casts throw InvalidCastException before
        /// any work is done. Because the method is async void, an exception that leaves it is never
        /// returned to a caller as a faulted task.
        /// </summary>
        protected async void ProcesarPeticion(object sender, EventArgs e)
        {
            // The whole handler runs inside one try whose catch only rethrows. User-facing
            // messages therefore come from the inner try blocks of each branch, which write to
            // lblMensajes. Anything those blocks do not catch leaves the method unchanged.
            try
            {
                // Cell 2 holds the request id as text. It is converted with Convert.ToInt64 at
                // each use rather than once. Text that is not an integer throws FormatException at
                // the first conversion, which is the file read below, before any external call is
                // made.
                string strPeticion = ((DataGridItem)((Button)sender).Parent.Parent).Cells[2].Text;
                #region Validaciones servicios REST            
                // Both settings are checked before any branch is chosen. A request of any
                // integration family therefore stops here with a label message when either setting
                // is null, empty or whitespace. The AS2 URL read here is the one passed to the AS2
                // send in the CERPS branch.
                string ServicioAS2Url = System.Web.Configuration.WebConfigurationManager.AppSettings["ServicioAS2Url"];
                if (String.IsNullOrWhiteSpace(ServicioAS2Url))
                {
                    lblMensajes.Text = "No se encuentra configurado el servicio AS2";
                    return;
                }
                // Same precondition for the URLHumanoSI setting: the method returns before the
                // file is read and before the request state is touched.
                string HumanoSIUrl = System.Web.Configuration.WebConfigurationManager.AppSettings["URLHumanoSI"];
                if (String.IsNullOrWhiteSpace(HumanoSIUrl))
                {
                    lblMensajes.Text = "No se encuentra configurada la url de Humano integración de servicios";
                    return;
                }
                // Cell 8 selects the integration family. Enum.Parse accepts a member name or a
                // numeric string, and a number is accepted even when no member has that value. Any
                // other text throws ArgumentException, which escapes through the outer rethrow.
                // The result is stored in a member of the class, not a local.
                IntegracionServicios = (IntegracionServiciosPrc.EnumIntegracionServicios)System.Enum.Parse(typeof(IntegracionServiciosPrc.EnumIntegracionServicios), ((DataGridItem)((Button)sender).Parent.Parent).Cells[8].Text);
                // Cell 7 carries the operation code and is parsed into five family-specific enums
                // plus one local enum. A numeric string parses into any enum, so the same text
                // yields a value in every one of them. Each branch below compares only the enum
                // that belongs to it, inside its own family check.
                IntegracionFinanciaNet = (IntegracionServiciosPrc.EnumFinanciaNet)System.Enum.Parse(typeof(IntegracionServiciosPrc.EnumFinanciaNet), ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text);
                IntegracionDynamics = (IntegracionServiciosPrc.EnumDynamics)System.Enum.Parse(typeof(IntegracionServiciosPrc.EnumDynamics), ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text);
                IntegracionCERPS = (IntegracionServiciosPrc.EnumCERPS)System.Enum.Parse(typeof(IntegracionServiciosPrc.EnumCERPS), ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text);
                InterfazTNS = (IntegracionServiciosPrc.EnumInterfazTNS)System.Enum.Parse(typeof(IntegracionServiciosPrc.EnumInterfazTNS), ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text);
                IntegracionNominaElectronica = (IntegracionServiciosPrc.EnumNominaElectronica)System.Enum.Parse(typeof(IntegracionServiciosPrc.EnumNominaElectronica), ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text);
                // Kept local because only the bank-report checks near the end read it. Unlike the
                // family branches, those checks do not look at cell 8, so they can act on any
                // request whose cell 7 matches.
                IntegracionServiciosPrc.EnumBancoIxmetix BancoIxmetix = (EVROLIN.HG.Proceso.IntegracionServiciosPrc.EnumBancoIxmetix)System.Enum.Parse(typeof(EVROLIN.HG.Proceso.IntegracionServiciosPrc.EnumBancoIxmetix), ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text);


                #endregion
                #region Servicio E/S AS2 - CERPS

                // One PeticionBD serves every branch: reading the stored file, changing the
                // request state, loading filter data and, in the TNS branch, reading four extra
                // files. It is disposed when this block ends, including on the early returns
                // inside it.
                using (PeticionBD Bd = new PeticionBD(Motor))
                {
                    // Line counter for the CERPS parser. It is used only to recognise the first
                    // non-blank line as a header and skip it.
                    int cont = 0;
                    // Holds the whole stored file in memory. The text branches read it through sr.
                    // The bank-report and SAP sections pass fs itself, at whatever position
                    // earlier reading has left it, because it is rewound only once, right after
                    // the load.
                    MemoryStream fs = new MemoryStream();

                    // Copies the file stored under the request id into fs. Writing into the stream
                    // advances its position, which is why the position is set back to 0 before a
                    // reader is attached.
                    Bd.LeerArchivo(fs, Convert.ToInt64(strPeticion));
                    fs.Position = 0;

                    // Single reader shared by every text branch. A StreamReader reads ahead in
                    // blocks, so once a branch has pulled lines through it, the position of fs no
                    // longer matches the number of lines consumed.
                    StreamReader sr = new StreamReader(fs);

                    // First audit entry, written for every request that gets past the
                    // configuration checks, whatever its family. Later entries use the same Pista
                    // call shape: a module code, a name, a type letter and a message carrying the
                    // request id.
                    Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Lectura del archivo de la petición");

                    // CERPS path. It turns the semicolon file into a PostingItem list, serializes
                    // it, moves the items into a fixed ledger envelope and posts the result
                    // through AS2Prc.
                    if (IntegracionServicios.Equals(IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionCERPS))
                    {
                        Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia construcción del archivo xml");

                        string line = string.Empty;
                        List<PostingItem> lsPostingItem = new List<PostingItem>();
                        // Reads until the end of the file or the first blank or whitespace-only
                        // line. Anything after a blank line is ignored even if it holds data, so
                        // trailing content must not be separated by an empty line.
                        while ((line = sr.ReadLine()) != null)
                        {

                            if (string.IsNullOrWhiteSpace(line))
                            {
                                break;
                            }


                            // cont counts only the non-blank lines reached before the stop, so the
                            // first of them is treated as the header. Example: a header followed
                            // by three rows gives cont values 1 to 4 and produces three
                            // PostingItem objects.
                            cont++;

                            if (cont == 1) { continue; }

                            // Each data line needs at least nine fields in this order: cost
                            // centre, account, global id, amount, currency code, date,
                            // description, transaction type and account type. Extra fields are
                            // ignored. A shorter line throws IndexOutOfRangeException outside the
                            // send try, which aborts the request through the outer rethrow. All
                            // values are kept as raw text, neither parsed nor trimmed.
                            PostingItem oPostingItem = new PostingItem();
                            oPostingItem.sCentroCosto = line.Split(';')[0];
                            oPostingItem.sCodigoCuenta = line.Split(';')[1];
                            oPostingItem.sIdentificadorGlobal = line.Split(';')[2];
                            oPostingItem.sValorMonetario = line.Split(';')[3];
                            oPostingItem.sCodigoMonetario = line.Split(';')[4];
                            oPostingItem.sFecha = line.Split(';')[5];
                            oPostingItem.sDescripcion = line.Split(';')[6];
                            oPostingItem.sTipoTransaccion = line.Split(';')[7];
                            oPostingItem.sTipoCuenta = line.Split(';')[8];
                            lsPostingItem.Add(oPostingItem);
                            oPostingItem = null;

                        }

                        string xmlString = string.Empty;
                        // Serializing the list type gives a root element for the list with one
                        // PostingItem element per entry. The copy loop below looks the items up by
                        // exactly that element name, so renaming the type's XML element would
                        // break the merge.
                        XmlSerializer oXmlSerializer = new XmlSerializer(lsPostingItem.GetType());
                        using (StringWriter stringWriter = new StringWriter())
                        using (var xmlWriter = XmlWriter.Create(stringWriter))
                        {
                            // Writing through an XmlWriter over a StringWriter produces a complete
                            // document with an XML declaration. LoadXml accepts this when the
                            // string is parsed back further down.
                            oXmlSerializer.Serialize(xmlWriter, lsPostingItem);
                            xmlString = stringWriter.ToString();
                        }

                        // Drops empty CostCentre elements in both forms: an open and close pair
                        // with only whitespace between, and a self-closing tag. Example: a
                        // CostCentre pair holding two spaces is removed, while one holding 4100
                        // stays. The pattern only has an effect if the serializer emits a
                        // CostCentre element for empty cost centres.
                        xmlString = Regex.Replace(xmlString,
                     @"<CostCentre>\s*</CostCentre>|<CostCentre />",
                     "");

                        // Receives the final envelope markup after the posting items have been
                        // merged into it. This is the text sent through AS2.
                        string soptcString = string.Empty;

                        // Both EAN settings are read without a check. A missing key gives null,
                        // which string interpolation renders as an empty SourceEAN or
                        // DestinationEAN element rather than failing.
                        string EANSource = System.Web.Configuration.WebConfigurationManager.AppSettings["ServicioAS2EANSource"];
                        string EANDestination = System.Web.Configuration.WebConfigurationManager.AppSettings["ServicioAS2EANDestination"];

                        // Envelope template. HeaderReference and thisDocumentIdentifier are the
                        // current date as yyyyMMdd followed by the request id, so request 57 gives
                        // the eight date digits then 57. The generation time joins the date and
                        // HHmmss around a literal T. Only the two header children sit in detail at
                        // first; the posting items are appended after them.
                        string xslString = $@"<?xml version=""1.0"" encoding=""UTF-8""?>
                        <FENROTOR_GL_Update xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:noNamespaceSchemaLocation=""FENROTORGeneralLedgerUpdate_mod.xsd"">
                         <header>
                            <SourceEAN>{EANSource}</SourceEAN>
                            <DestinationEAN>{EANDestination}</DestinationEAN>
                         </header>
                         <detail>
                            <HeaderText>FENROTOR Colombia asiento contable</HeaderText>
                            <HeaderReference>{DateTime.Now.ToString("yyyyMMdd") + strPeticion}</HeaderReference>
                         </detail>
                         <trailer>
                            <thisDocumentGenerationDateTime>{DateTime.Now.ToString("yyyyMMdd")}T{DateTime.Now.ToString("HHmmss")}</thisDocumentGenerationDateTime>
                            <thisDocumentIdentifier>{DateTime.Now.ToString("yyyyMMdd") + strPeticion} </thisDocumentIdentifier>
                         </trailer>
                        </FENROTOR_GL_Update>
                        ";


                        // Parses the filled template. Configured EAN values containing markup
                        // characters such as < or & would make LoadXml throw here. That happens
                        // outside the send try, so it leaves through the outer rethrow.
                        XmlDocument xmlFENROTOR = new XmlDocument();
                        xmlFENROTOR.LoadXml(xslString);

                        // The serialized list is parsed into its own XmlDocument only so that its
                        // PostingItem elements can be found and copied into the envelope.
                        XmlDocument xmlPos = new XmlDocument();
                        xmlPos.LoadXml(xmlString);

                        // Collects the serialized PostingItem elements and the single detail
                        // element of the envelope. The items are appended in file order after
                        // HeaderText and HeaderReference.
                        var nodeList = xmlPos.GetElementsByTagName("PostingItem");
                        var nodeList2 = xmlFENROTOR.GetElementsByTagName("detail");
                        for (int i = 0; i < nodeList.Count; i++)
                        {                       
                            // Nodes from xmlPos belong to another XmlDocument. ImportNode creates
                            // copies owned by xmlFENROTOR, which AppendChild requires.
                            nodeList2.Item(0).AppendChild(xmlFENROTOR.ImportNode(nodeList[i].Clone(), true));
                        }
                        // The envelope document's full markup, with the merged items, becomes the
                        // AS2 payload.
                        soptcString = xmlFENROTOR.InnerXml;

                        // This audit entry uses a fixed name instead of
                        // IntegracionServicios.GetName(), unlike the entry written when the file
                        // was read.
                        Motor.Auditoria.Pista("HG", "IntegracionCERPS", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza construcción del archivo xml");


                        // A new AS2Prc is created for each request. EnviarMensaje receives the
                        // payload, the physical path of the application's Recursos/AS2 folder
                        // resolved by Server.MapPath, and the URL validated at the top of the
                        // handler.
                        AS2Prc AS2Proc = new AS2Prc();

                        try
                        {
                            Motor.Auditoria.Pista("HG", "IntegracionCERPS", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia envio del archivo xml al servicio ServicioAS2");
                            // The state changes to Terminado only after EnviarMensaje returns. If
                            // the send throws, the catch shows the error and writes a failure
                            // audit entry, and the request state stays as it was.
                            AS2Proc.EnviarMensaje(soptcString, Server.MapPath("~/Recursos/AS2"), ServicioAS2Url);
                            Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente.");
                            Motor.Auditoria.Pista("HG", "IntegracionCERPS", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza envio del archivo xml al servicio ServicioAS2");
                            // Success is reported by passing the message and an S argument to
                            // RedireccionDesdeCRUD, after the state change and the closing audit
                            // entry.
                            RedireccionDesdeCRUD(null, "Archivo Enviado Correctamente.", "S");
                        }

                        catch (Exception ex)
                        {
                            // UtilHGPrc.EventoCatch receives the engine, the exception, a module
                            // code and the control name, and its returned text is shown in
                            // lblMensajes.
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                            Motor.Auditoria.Pista("HG", "IntegracionCERPS", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Error en el envio del archivo xml al servicio ServicioAS2");
                        }


                    }

                    #endregion
                    #region Servicio E/S Financia Net

                    // FinanciaNet path. The operation code from cell 7 picks one of three record
                    // layouts. All three share oIntegracionFinanciaNet_MHG as the request
                    // envelope. Each Post returns an envelope that replaces it, and the response
                    // objects are read from the replacement.
                    if (IntegracionServicios.Equals(IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionFinanciaNet))
                    {
                        IntegracionFinanciaNet_MHG oIntegracionFinanciaNet_MHG = new IntegracionFinanciaNet_MHG();
                        string line = string.Empty;
                        // Becomes true as soon as one data line is reached. It decides between the
                        // Terminado state with a success message and the message saying the report
                        // holds nothing to send.
                        bool EnvioCorrecto = false;

                        switch (IntegracionFinanciaNet)
                        {
                            #region RegistrarDiario

                            // AplicacionCartera collects every line into one AplicacionCartera_MHG
                            // and sends it in a single Post. This layout has no header line,
                            // unlike CERPS, so the first non-blank line is already data.
                            case IntegracionServiciosPrc.EnumFinanciaNet.AplicacionCartera:
                                #region Consumo de Service

                                {
                                    // CantEmpleados and NumVinculacionPost track the vinculation
                                    // numbers seen, for the success message and for the
                                    // observation update after a successful post. fechaRecaudo
                                    // ends up holding the last line's column 5 date.
                                    int CantEmpleados = 0;
                                    decimal NumVinculacionActual = 0;
                                    string NumVinculacionPost = null;
                                    DateTime fechaRecaudo = Convert.ToDateTime("01/01/1900");
                                    line = string.Empty;

                                    #region Procesar archivo plano

                                    Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia envio " + IntegracionServicios.GetName());

                                    line = string.Empty;
                                    AplicacionCartera_MHG oAplicacionCartera_MHG = new AplicacionCartera_MHG();

                                    // Same stop rule as the other text branches: the end of the
                                    // file or the first blank line ends the input.
                                    while ((line = sr.ReadLine()) != null)
                                    {
                                        if (string.IsNullOrWhiteSpace(line))
                                        {
                                            break;
                                        }

                                        // Set before any field is parsed. A line that fails to
                                        // parse still counts as read, but its exception aborts the
                                        // request because this loop is outside the send try.
                                        EnvioCorrecto = true;

                                        // Field layout per line: 0 collection date, 1 employee id,
                                        // 2 portfolio id, 3 discount, 4 vinculation number, 5
                                        // collection date used for the observation update. The
                                        // envelope's own fechaRecaudo is overwritten on every
                                        // line, so the last line's column 0 wins.
                                        oAplicacionCartera_MHG.fechaRecaudo = Herramientas.ConvertirFecha(line.Split(';')[0]);

                                        AplicacionCartera_MHG.ListaDescuentos_MHG oListaDescuentos_MHG = new AplicacionCartera_MHG.ListaDescuentos_MHG();
                                        oListaDescuentos_MHG.fechaRecaudo = Herramientas.ConvertirFecha(line.Split(';')[0]);
                                        oListaDescuentos_MHG.identificacionEmpleado = line.Split(';')[1];
                                        oListaDescuentos_MHG.identificadorCartera = line.Split(';')[2];
                                        // Discount and vinculation number go through decimal.Parse
                                        // with the current culture, so the decimal separator must
                                        // match the server culture. A non-numeric value throws
                                        // outside the send try and aborts through the outer
                                        // rethrow.
                                        oListaDescuentos_MHG.descuento = decimal.Parse(line.Split(';')[3]);

                                        decimal NumVinculacion = decimal.Parse(line.Split(';')[4]);
                                        fechaRecaudo = Herramientas.ConvertirFecha(line.Split(';')[5]);
                                        // Counts runs of equal consecutive vinculation numbers and
                                        // builds a quoted list for the observation update. Trace
                                        // for 10, 10, 20, 10: the first line sets count 1 and list
                                        // '10; the 20 gives count 2 and list '10', '20; the last
                                        // 10 gives count 3 and list '10', '20', '10. A value of 0
                                        // also passes this test, because 0 stands for nothing seen
                                        // yet, so each such line adds to the count and restarts
                                        // the list.
                                        if (NumVinculacionActual == 0)
                                        {
                                            CantEmpleados++;
                                            NumVinculacionActual = NumVinculacion;
                                            NumVinculacionPost = "'" + NumVinculacion.ToString();
                                        }
                                        if (NumVinculacion != NumVinculacionActual)
                                        {
                                            CantEmpleados++;
                                            NumVinculacionActual = NumVinculacion;
                                            NumVinculacionPost = NumVinculacionPost + "', '" + NumVinculacion.ToString();
                                        }
                                        // Every line adds one discount. The envelope holds a
                                        // reference to the same AplicacionCartera_MHG, so it sees
                                        // every discount added, whichever line assigned it last.
                                        oAplicacionCartera_MHG.listaDescuentos.Add(oListaDescuentos_MHG);
                                        oIntegracionFinanciaNet_MHG.AplicacionCartera = oAplicacionCartera_MHG;
                                        // Per-line audit entry. Convert.ToInt64 on the decimal
                                        // vinculation number rounds to the nearest whole number,
                                        // sending halves to the even neighbour, so 12.5 is logged
                                        // as 12.
                                        Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + "NumVinculacion=" + Convert.ToInt64(NumVinculacion) + ", Envio " + IntegracionServicios.GetName());


                                    }

                                    #endregion
                                    // Only the Post, the observation update and the state change
                                    // are inside this try. A parse error in the loop above is not
                                    // caught here and leaves through the outer rethrow.
                                    try
                                    {
                                        #region Enviar consumo
                                        using (IntegracionServiciosPrc oIntegracionServicios = new IntegracionServiciosPrc(Motor))
                                        {
                                            // Post is awaited with the AplicacionCartera
                                            // operation. The returned envelope replaces the
                                            // request one, so RespuestaAplicacionCartera is read
                                            // from the service response.
                                            oIntegracionFinanciaNet_MHG = await oIntegracionServicios.Post(oIntegracionFinanciaNet_MHG, IntegracionServiciosPrc.EnumFinanciaNet.AplicacionCartera);

                                            // Observations are rewritten only when the response
                                            // flag is true. When it is not, the update is skipped,
                                            // but the request is still marked Terminado below if
                                            // lines were read.
                                            if (oIntegracionFinanciaNet_MHG.RespuestaAplicacionCartera.aplicacionCartera == true)
                                            {
                                                using (NovOcasionalPrc oNovOcasionalPrc = new NovOcasionalPrc(Motor))
                                                {
                                                    DateTime fechaRecaudoPost = fechaRecaudo;
                                                    DateTime fechaRecaudoPost2 = fechaRecaudo;
                                                    // Closes the quoted list, so '10', '20 becomes '10',
                                                    // '20' and ActualizaObservacion receives a complete
                                                    // set of quoted values. The call replaces the
                                                    // ;NOENVIADO marker with ;ENVIADO, the same marker
                                                    // the LiquidacionCartera case appends to every
                                                    // novelty it inserts. It passes the last line's
                                                    // collection date as both date arguments, along with
                                                    // 14 and 0, the same values given to Insertar there.
                                                    NumVinculacionPost = NumVinculacionPost + "'";
                                                    oNovOcasionalPrc.ActualizaObservacion(NumVinculacionPost, ";NOENVIADO", ";ENVIADO", 14, 0, fechaRecaudoPost, fechaRecaudoPost2);
                                                }
                                            }
                                        }

                                        #endregion

                                        // Closing audit entry, written after a successful Post
                                        // whatever the response flag said.
                                        Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza envio " + IntegracionServicios.GetName());


                                        // EnvioCorrecto is false only when the file had no data
                                        // line before its first blank line or its end. The Post
                                        // above has already run by then, and only the message
                                        // shown depends on this flag.
                                        if (EnvioCorrecto)
                                        {
                                            // The success text reports the run count from the
                                            // loop. The trace above would give Archivo Enviado
                                            // Correctamente. (3 Empleado(s)).
                                            Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente. (" + CantEmpleados.ToString() + " Empleado(s))");
                                            RedireccionDesdeCRUD(null, "Archivo Enviado Correctamente. (" + CantEmpleados.ToString() + " Empleado(s))", "S");
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "El reporte no contiene información para enviar";
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed Post or update lands here. The label shows the
                                        // error and the request state is left unchanged.
                                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                                    }
                                }
                                #endregion
                                break;
                            #endregion

                            #region LiquidacionCartera

                            // LiquidacionCartera sends one Post per line and stores the returned
                            // credits as payroll novelties. Each line has its own try, so a
                            // failing line reports its error and the loop continues with the next.
                            // The label keeps only the last error, and a later success in the same
                            // file still ends in Terminado.
                            case IntegracionServiciosPrc.EnumFinanciaNet.LiquidacionCartera:

                                #region Procesar archivo plano

                                // CantEmpleados2 counts lines attempted, including lines that fail
                                // after the counter is raised. CantCreditos counts results
                                // returned by the service across all lines.
                                int CantEmpleados2 = 0;
                                int CantCreditos = 0;

                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia envio " + IntegracionServicios.GetName());

                                string ciSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToString();
                                line = string.Empty;
                                // Same stop rule: the first blank line ends the input, and there
                                // is no header line to skip.
                                while ((line = sr.ReadLine()) != null)
                                {
                                    if (string.IsNullOrWhiteSpace(line))
                                    {
                                        break;
                                    }

                                    try
                                    {
                                        #region Consumo de Service
                                        {
                                            // EnvioCorrecto and the employee count are raised
                                            // before any parsing, so a line that throws further on
                                            // still counts toward both.
                                            EnvioCorrecto = true;
                                            CantEmpleados2++;
                                            LiquidacionCartera_MHG oLiquidacionCartera_MHG = new LiquidacionCartera_MHG();
                                            // Column layout: 0 employee id, 1 projection start, 2
                                            // projection end, 3 collection date, 4 settlement
                                            // type, 5 vinculation number. Dates go through
                                            // Herramientas.ConvertirFecha and the vinculation
                                            // number through decimal.Parse with the current
                                            // culture.
                                            oLiquidacionCartera_MHG.fechaRecaudo = Herramientas.ConvertirFecha(line.Split(';')[3]);
                                            oLiquidacionCartera_MHG.proyeccionCuotasDesde = Herramientas.ConvertirFecha(line.Split(';')[1]);
                                            oLiquidacionCartera_MHG.proyeccionCuotasHasta = Herramientas.ConvertirFecha(line.Split(';')[2]);
                                            oLiquidacionCartera_MHG.cedulaEmpleado = line.Split(';')[0];
                                            oLiquidacionCartera_MHG.tipoLiquidacion = line.Split(';')[4];

                                            decimal NumVinculacion = decimal.Parse(line.Split(';')[5]); ;

                                            // The shared envelope is reused from line to line, so
                                            // from the second line on this property is set on the
                                            // response envelope returned by the previous Post.
                                            oIntegracionFinanciaNet_MHG.LiquidacionCartera = oLiquidacionCartera_MHG;
                                            // A fresh IntegracionServiciosPrc is created and
                                            // disposed for every line. The envelope it returns
                                            // replaces the shared one.
                                            using (IntegracionServiciosPrc oIntegracionServicios2 = new IntegracionServiciosPrc(Motor))
                                            {
                                                oIntegracionFinanciaNet_MHG = await oIntegracionServicios2.Post(oIntegracionFinanciaNet_MHG, IntegracionServiciosPrc.EnumFinanciaNet.LiquidacionCartera);
                                                // Each entry of listaResultados is one credit. A
                                                // response whose liquidacionCartera or list is null
                                                // throws NullReferenceException here, and the
                                                // per-line catch reports it.
                                                if (oIntegracionFinanciaNet_MHG.RespuestaLiquidacionCartera.liquidacionCartera.listaResultados.Count > 0)
                                                {
                                                    foreach (var item in oIntegracionFinanciaNet_MHG.RespuestaLiquidacionCartera.liquidacionCartera.listaResultados)
                                                    {
                                                        CantCreditos++;
                                                        // A NovOcasionalPrc per credit inserts three
                                                        // novelties: capital, interest and insurance. Each
                                                        // is tagged with the portfolio number followed by
                                                        // ;NOENVIADO, which the AplicacionCartera case later
                                                        // replaces with ;ENVIADO.
                                                        using (NovOcasionalPrc oNovOcasionalPrc2 = new NovOcasionalPrc(Motor))
                                                        {
                                                            // The credit's collection date from the response
                                                            // serves as both the novelty date and the settlement
                                                            // date. Convert.ToDateTime parses it with the
                                                            // current culture.
                                                            DateTime fechaRecaudo = Convert.ToDateTime(item.fechaRecaudo);
                                                            DateTime FechaLiquida = Convert.ToDateTime(item.fechaRecaudo);
                                                            // Doubles single quotes so the credit line stays
                                                            // inside the quoted SQL literal built next. For
                                                            // example A'B becomes A''B, and a null line becomes
                                                            // an empty string.
                                                            string sLineaCredito = (item.lineaCredito ?? string.Empty).Replace("'", "''");
                                                            string sCodRecaudo = "";
                                                            string sCodIntereses = "";
                                                            string sCodSeguro = "";
                                                            // Three lookups in AliasNumerodet_th under the alias
                                                            // FINANCIANET plus the credit line. Entry code 1
                                                            // gives the concept for capital, 2 for interest and
                                                            // 3 for insurance, matching the order of the
                                                            // Insertar calls below. The second LeerEscalar
                                                            // argument is passed as a single space.
                                                            string Cadena = "SELECT codsalida from AliasNumerodet_th WHERE CODENTRADA = 1 AND codaliasnumero = 'FINANCIANET" + sLineaCredito + "'";
                                                            sCodRecaudo = Motor.LeerEscalar(Cadena, " ").ToString();
                                                            Cadena = "SELECT codsalida from AliasNumerodet_th WHERE CODENTRADA = 2 AND codaliasnumero = 'FINANCIANET" + sLineaCredito + "'";
                                                            sCodIntereses = Motor.LeerEscalar(Cadena, " ").ToString();
                                                            Cadena = "SELECT codsalida from AliasNumerodet_th WHERE CODENTRADA = 3 AND codaliasnumero = 'FINANCIANET" + sLineaCredito + "'";
                                                            sCodSeguro = Motor.LeerEscalar(Cadena, " ").ToString();



                                                            // Amounts are truncated toward zero before insert,
                                                            // so 1250.75 becomes 1250 and -3.9 becomes -3. The
                                                            // truncated text is written back into the response
                                                            // item and parsed again for Insertar, using the
                                                            // current culture both times.
                                                            decimal valorCapital = decimal.Parse(item.valorCapital);
                                                            valorCapital = decimal.Truncate(valorCapital);
                                                            item.valorCapital = valorCapital.ToString();
                                                            // Capital novelty: the vinculation number from the
                                                            // file line, the concept from entry code 1, the
                                                            // fixed codes VN, R and ND, the values 14 and 0,
                                                            // DBNull for four optional fields, and the portfolio
                                                            // number with ;NOENVIADO as observation.
                                                            oNovOcasionalPrc2.Insertar(NumVinculacion, sCodRecaudo, "VN", fechaRecaudo, FechaLiquida, "R", decimal.Parse(item.valorCapital), 14, 0, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", item.numeroCartera + ";NOENVIADO", DBNull.Value, "", "", "", null, null);

                                                            decimal valorIntereses = decimal.Parse(item.valorIntereses);
                                                            valorIntereses = decimal.Truncate(valorIntereses);
                                                            item.valorIntereses = valorIntereses.ToString();
                                                            // Interest novelty: the same arguments as the
                                                            // capital one, with the entry code 2 concept and the
                                                            // truncated interest amount.
                                                            oNovOcasionalPrc2.Insertar(NumVinculacion, sCodIntereses, "VN", fechaRecaudo, FechaLiquida, "R", decimal.Parse(item.valorIntereses), 14, 0, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", item.numeroCartera + ";NOENVIADO", DBNull.Value, "", "", "", null, null);

                                                            decimal valorSeguros = decimal.Parse(item.valorSeguros);
                                                            valorSeguros = decimal.Truncate(valorSeguros);
                                                            item.valorSeguros = valorSeguros.ToString();
                                                            // Insurance novelty with the entry code 3 concept.
                                                            // The three inserts for a credit are separate calls,
                                                            // so a failure in the second or third leaves the
                                                            // earlier ones in place.
                                                            oNovOcasionalPrc2.Insertar(NumVinculacion, sCodSeguro, "VN", fechaRecaudo, FechaLiquida, "R", decimal.Parse(item.valorSeguros), 14, 0, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", item.numeroCartera + ";NOENVIADO", DBNull.Value, "", "", "", null, null);
                                                        }
                                                    }
                                                }
                                            }

                                            // The audit entry converts the employee id to Int64.
                                            // An id that is not all digits throws here after the
                                            // inserts for that line have been made; the catch
                                            // reports it and the loop moves on.
                                            Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + "CodEmpleado=" + Convert.ToInt64(oLiquidacionCartera_MHG.cedulaEmpleado) + ", Envio " + IntegracionServicios.GetName());

                                        }
                                        #endregion
                                    }
                                    catch (Exception ex)
                                    {
                                        // Per-line errors only set the label. The loop continues,
                                        // and the state at the end depends on EnvioCorrecto alone.
                                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                                    }

                                }

                                // Closing audit entry for the whole file, written whether or not
                                // individual lines failed.
                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza envio " + IntegracionServicios.GetName());

                                if (EnvioCorrecto)
                                {
                                    // Success text carries both counters. Four lines whose
                                    // responses held 2, 0, 1 and 3 results give (4 Empleado(s), 6
                                    // Credito(s).).
                                    Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente. (" + CantEmpleados2.ToString() + " Empleado(s), " + CantCreditos.ToString() + " Credito(s).)");
                                    RedireccionDesdeCRUD(null, "Archivo Enviado Correctamente. (" + CantEmpleados2.ToString() + " Empleado(s), " + CantCreditos.ToString() + " Credito(s).)", "S");
                                }
                                else
                                {
                                    lblMensajes.Text = "El reporte no contiene información para enviar";
                                }
                                break;
                            #endregion

                            #endregion

                            #region RetiroNomina

                            // RetiroNomina sends one Post per line, each inside its own try. It
                            // follows the same EnvioCorrecto rules as LiquidacionCartera but puts
                            // no counters in the message.
                            case IntegracionServiciosPrc.EnumFinanciaNet.RetiroNomina:
                                #region Procesar archivo plano

                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia envio " + IntegracionServicios.GetName());

                                line = string.Empty;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    if (string.IsNullOrWhiteSpace(line))
                                    {
                                        break;
                                    }

                                    try
                                    {
                                        #region Consumo de Service
                                        {
                                            EnvioCorrecto = true;

                                            RetiroNomina_MHG oRetiroNomina_MHG = new RetiroNomina_MHG();
                                            // Layout: 0 withdrawal date, 1 employee id, 2
                                            // withdrawal cause. The date goes through
                                            // DateTime.Parse with the current culture, unlike the
                                            // Herramientas.ConvertirFecha calls used by the other
                                            // two layouts.
                                            oRetiroNomina_MHG.fechaRetiro = DateTime.Parse(line.Split(';')[0]);
                                            oRetiroNomina_MHG.cedulaEmpleado = line.Split(';')[1];
                                            oRetiroNomina_MHG.causalRetiro = line.Split(';')[2];

                                            oIntegracionFinanciaNet_MHG.RetiroNomina = oRetiroNomina_MHG;

                                            if (EnvioCorrecto)
                                            {
                                                using (IntegracionServiciosPrc oIntegracionServicios3 = new IntegracionServiciosPrc(Motor))
                                                {
                                                    // The returned envelope replaces the shared one and
                                                    // nothing is read from it. A Post that throws is
                                                    // reported by the per-line catch, and the loop
                                                    // continues.
                                                    oIntegracionFinanciaNet_MHG = await oIntegracionServicios3.Post(oIntegracionFinanciaNet_MHG, IntegracionServiciosPrc.EnumFinanciaNet.RetiroNomina);
                                                }
                                            }

                                            // As in LiquidacionCartera, the employee id must be
                                            // all digits for this audit entry. Otherwise the line
                                            // is reported as an error after its Post has already
                                            // run.
                                            Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + "CodEmpleado=" + Convert.ToInt64(oRetiroNomina_MHG.cedulaEmpleado) + ", Envio " + IntegracionServicios.GetName());

                                        }
                                        #endregion
                                    }
                                    catch (Exception ex)
                                    {
                                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                                    }

                                }

                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza envio " + IntegracionServicios.GetName());

                                // Terminado is set whenever at least one line was reached, even if
                                // every Post failed and the label holds the last error.
                                if (EnvioCorrecto)
                                {
                                    Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente.");
                                    RedireccionDesdeCRUD(null, "Archivo Enviado Correctamente.", "S");
                                }
                                else
                                {
                                    lblMensajes.Text = "El reporte no contiene información para enviar";
                                }
                                break;
                            #endregion

                            #endregion

                            // Operation codes outside the three cases do nothing in this family
                            // and leave the request state unchanged.
                            default:
                                break;
                        }
                        line = null;
                        oIntegracionFinanciaNet_MHG = null;
                    }
                    #endregion


                    #region Servicio E/S Dynamics Service Layer
                    // Journal path. Every line becomes one journal line of a single
                    // RegistrarDiario_MHG, which is posted once. The voucher number from the
                    // response goes into the state message.
                    if (IntegracionServicios.Equals(IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionDynamics))
                    {
                        IntegracionDynamics_MHG oIntegracionDynamics_MHG = new IntegracionDynamics_MHG();
                        string line = string.Empty;
                        bool EnvioCorrecto = false;

                        switch (IntegracionDynamics)
                        {

                            case IntegracionServiciosPrc.EnumDynamics.RegistroDiario:
                                #region Procesar archivo plano

                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia construcción del archivo xml");

                                line = string.Empty;
                                RegistrarDiario_MHG oRegistrarDiario_MHG = new RegistrarDiario_MHG();

                                while ((line = sr.ReadLine()) != null)
                                {
                                    if (string.IsNullOrWhiteSpace(line))
                                    {
                                        break;
                                    }

                                    // Column 16 set to 1 sends the journal with soloRegistrar
                                    // false; any other value sets it true. This is evaluated per
                                    // line, so the last line decides for the whole journal. Lines
                                    // need at least 17 fields, and this loop is outside any inner
                                    // try, so a short line aborts through the outer rethrow.
                                    if (line.Split(';')[16] == "1")
                                    {
                                        oRegistrarDiario_MHG.soloRegistrar = false;
                                    }
                                    else
                                    {
                                        oRegistrarDiario_MHG.soloRegistrar = true;
                                    }

                                    // The journal type is the fixed code CNE for every request in
                                    // this path.
                                    oRegistrarDiario_MHG.tipoDiario = "CNE";
                               


                                    // Columns 0 to 11: date, concept code, account, description,
                                    // currency, nature, accounting profile, tax group, tax item
                                    // group, tax code, journal line type and value. Only the date
                                    // and the value are converted; the value goes through
                                    // decimal.Parse with the current culture.
                                    RegistrarDiario_MHG.ListaDiario_MHG oListaDiario_MHG = new RegistrarDiario_MHG.ListaDiario_MHG();
                                    oListaDiario_MHG.fecha = Herramientas.ConvertirFecha(line.Split(';')[0]);
                                    oListaDiario_MHG.codConcepto = line.Split(';')[1];
                                    oListaDiario_MHG.cuenta = line.Split(';')[2];
                                    oListaDiario_MHG.descripcion = line.Split(';')[3];
                                    oListaDiario_MHG.divisa = line.Split(';')[4];
                                    oListaDiario_MHG.naturaleza = line.Split(';')[5];
                                    oListaDiario_MHG.perfilContab = line.Split(';')[6];
                                    oListaDiario_MHG.taxGroup = line.Split(';')[7];
                                    oListaDiario_MHG.taxItemGroup = line.Split(';')[8];
                                    oListaDiario_MHG.taxCode = line.Split(';')[9];
                                    oListaDiario_MHG.tipoLineaDiario = line.Split(';')[10];
                                    oListaDiario_MHG.valor = decimal.Parse(line.Split(';')[11]);

                                    // Columns 12 to 15 are optional dimensions named AREA,
                                    // CENTRODECOSTO, PROGRAMAS and TERCERO, and a blank cell adds
                                    // no entry. Example: the values A1, empty, P9, empty give two
                                    // dimensions, AREA=A1 and PROGRAMAS=P9, in that order.
                                    if (!string.IsNullOrWhiteSpace(line.Split(';')[12]))
                                    {
                                        RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG oDimension_MHG = new RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG();
                                        oDimension_MHG.dimension = "AREA";
                                        oDimension_MHG.valor = line.Split(';')[12];
                                        oListaDiario_MHG.dimension.Add(oDimension_MHG);
                                    }
                                    if (!string.IsNullOrWhiteSpace(line.Split(';')[13]))
                                    {
                                        RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG oDimension_MHG = new RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG();
                                        oDimension_MHG.dimension = "CENTRODECOSTO";
                                        oDimension_MHG.valor = line.Split(';')[13];
                                        oListaDiario_MHG.dimension.Add(oDimension_MHG);
                                    }
                                    if (!string.IsNullOrWhiteSpace(line.Split(';')[14]))
                                    {
                                        RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG oDimension_MHG = new RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG();
                                        oDimension_MHG.dimension = "PROGRAMAS";
                                        oDimension_MHG.valor = line.Split(';')[14];
                                        oListaDiario_MHG.dimension.Add(oDimension_MHG);
                                    }
                                    if (!string.IsNullOrWhiteSpace(line.Split(';')[15]))
                                    {
                                        RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG oDimension_MHG = new RegistrarDiario_MHG.ListaDiario_MHG.Dimension_MHG();
                                        oDimension_MHG.dimension = "TERCERO";
                                        oDimension_MHG.valor = line.Split(';')[15];
                                        oListaDiario_MHG.dimension.Add(oDimension_MHG);
                                    }

                                    oRegistrarDiario_MHG.listaDiario.Add(oListaDiario_MHG);

                                    // Set after the line is fully mapped, so only lines that
                                    // parsed completely count. A failure above leaves the method
                                    // anyway.
                                    EnvioCorrecto = true;
                                }

                                #endregion
                                #region Enviar consumo

                                // The journal is attached to the envelope once, after all lines
                                // are read.
                                oIntegracionDynamics_MHG.RegistrarDiario = oRegistrarDiario_MHG;
                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza construcción del archivo xml");

                                #endregion
                                try
                                {
                                    // Nothing is posted for a file with no data line. The message
                                    // is shown instead and the state stays as it was.
                                    if (EnvioCorrecto)
                                    {
                                        using (IntegracionServiciosPrc oIntegracionServicios = new IntegracionServiciosPrc(Motor))
                                        {
                                            // The returned envelope replaces the request one, so
                                            // the RegistrarDiario.numero read next is the number
                                            // assigned by the service. For example 123 gives
                                            // Archivo Enviado Correctamente. Comprobante No. 123.
                                            oIntegracionDynamics_MHG = await oIntegracionServicios.Post(oIntegracionDynamics_MHG, IntegracionServiciosPrc.EnumDynamics.RegistroDiario);
                                        }
                                        Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente. Comprobante No. " + oIntegracionDynamics_MHG.RegistrarDiario.numero + ".");
                                        RedireccionDesdeCRUD(null, "Archivo Enviado Correctamente. Comprobante No. " + oIntegracionDynamics_MHG.RegistrarDiario.numero + ".", "S");
                                    }
                                    else
                                    {
                                        lblMensajes.Text = "El reporte no contiene información para enviar";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed Post shows the error and leaves the request state
                                    // unchanged.
                                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                                }
                                break;


                            default:
                                break;
                        }
                        line = null;
                        oIntegracionDynamics_MHG = null;
                    }
                    #endregion

                    #region Servicio E/S Dataico

                    // Electronic payroll path. When configuration entries 6335 and 6369 both hold
                    // 1, each data line is mapped into a PayrollEntryV1 and the whole list is sent
                    // as one batch. Otherwise no line is read, and the request is registered as a
                    // process state and marked complete.
                    if (IntegracionServicios.Equals(IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionNominaElectronica))
                    {
                        string EnvioN2 = Motor.LeerConfiguracion(6335, string.Empty);
                        string EnvioN3 = Motor.LeerConfiguracion(6369, string.Empty);

                        if (EnvioN3.Equals("1") && EnvioN2.Equals("1"))
                        {
                            string line2 = string.Empty;
                            int cont2 = 0;
                            List<object> lsNominaIndividualInputDto = new List<object>();
                            List<NominaIndividualInputDto> lsNominaIndividualInputDto2 = new List<NominaIndividualInputDto>();
                            List<PayrollEntryV1> ListadoDataico = new List<PayrollEntryV1>();
                            // The software id, PIN, test set id and environment are read once and
                            // copied into every entry of the batch.
                            string DiancId = Motor.LeerConfiguracion(6337,"<dian-software-id>");
                            string Pin = Motor.LeerConfiguracion(6338,"<dian-pin>");
                            string TestCode = Motor.LeerConfiguracion(6339,"<dian-test-set-id>");
                            string Ambiente = Motor.LeerConfiguracion(6340,"PRODUCCION");
                        

                            // Same stop rule as the other branches. The first non-blank line is
                            // the header and is skipped through cont2.
                            while ((line2 = sr.ReadLine()) != null)
                            {
                                if (string.IsNullOrWhiteSpace(line2))
                                {
                                    break;
                                }


                                cont2++;

                                if (cont2 == 1) { continue; }
                                // Two models are filled side by side for every line:
                                // PayrollEntryV1 with its employee, accrual and deduction lists,
                                // and a set of InputDto objects that take the same column values.
                                // Only ListadoDataico, built from the first model, is sent below.
                                PayrollEmployeeV1 employeeDataico = new PayrollEmployeeV1();
                                NominaIndividualInputDto oNominaIndividualInputDto = new NominaIndividualInputDto();
                                List<PayrollDeductionV1> deduccionList = new List<PayrollDeductionV1>();
                                List<PayrollAccrualV1> DevengadosDataico = new List<PayrollAccrualV1>();
                                List<PayrollAccrualV1> lsIncapacidadInputDto = new List<PayrollAccrualV1>();

                                // The address object is created up front because department, city
                                // and street line are written into it from several columns.
                                employeeDataico.address = new PayrollEmployeeAddress();

                                PayrollEntryV1 oDataicoPayloadDto = new PayrollEntryV1();
                                // The software credentials and environment are identical for every
                                // entry of the batch.
                                oDataicoPayloadDto.software.dian_id = DiancId;
                                oDataicoPayloadDto.software.pin = Pin;
                                oDataicoPayloadDto.software.test_set_id = TestCode;
                                oDataicoPayloadDto.env = Ambiente;

                                PeriodoInputDto oPeriodoInputDto = new PeriodoInputDto();

                                NumeroSecuenciaXMLInputDto oNumeroSecuenciaXMLInputDto = new NumeroSecuenciaXMLInputDto();

                                LugarGeneracionXMLInputDto oLugarGeneracionXMLInputDto = new LugarGeneracionXMLInputDto();

                                InformacionGeneralInputDto oInformacionGeneralInputDto = new InformacionGeneralInputDto();

                                EmpleadorInputDto oEmpleadorInputDto = new EmpleadorInputDto();

                                TrabajadorInputDto oTrabajadorInputDto = new TrabajadorInputDto();

                                PagoInputDto oPagoInputDto = new PagoInputDto();

                                List<FechasPagoInputDto> lsFechasPagoInputDto = new List<FechasPagoInputDto>();

                                DevengadosInputDto oDevengadosInputDto = new DevengadosInputDto();

                                DeduccionInputDto oDeduccionInputDto = new DeduccionInputDto();

                                // Later code indexes this array directly, up to field 270, so a
                                // data line must have at least 271 fields. Several indexes sit
                                // outside any try, so a shorter line throws
                                // IndexOutOfRangeException and aborts the whole batch through the
                                // outer rethrow. Dates are expected as yyyy-MM-dd and are
                                // re-emitted as dd/MM/yyyy in the batch entry.
                                string[] columnas = line2.Split(';');
                                string fecha = null;
                                // Skips the line when columns 2 and 3 both parse and column 2 is
                                // the earlier date. Equal dates or a later column 2 keep the line.
                                // An unparseable value in either column also keeps it, because the
                                // catch ignores the failure.
                                try
                                {
                                    fecha = columnas[2];
                                    DateTime inicioPeriodo = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    fecha = columnas[3];
                                    DateTime finPeriodo = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                                    if (inicioPeriodo < finPeriodo)
                                    {
                                        continue;
                                    }
                                }
                                catch (Exception)
                                {
                                    // do nothing
                                }


                                try
                                {
                                    // Column 1, the start date, feeds start_date. A value that
                                    // does not parse leaves it unset in both models.
                                    fecha = columnas[1];
                                    DateTime FechaIngreso = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPeriodoInputDto.FechaIngreso = FechaIngreso.ToString("dd/MM/yyyy");
                                    employeeDataico.start_date = FechaIngreso.ToString("dd/MM/yyyy");
                                }
                                catch
                                {
                                    // do nothing
                                }
                                try
                                {
                                    // Column 2 is read again, this time as the end of employment.
                                    // When it does not parse, fire_date becomes an empty string
                                    // while the InputDto copy is set to null.
                                    fecha = columnas[2];
                                    DateTime FechaRetiro = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPeriodoInputDto.FechaRetiro = FechaRetiro.ToString("dd/MM/yyyy");
                                    employeeDataico.fire_date = FechaRetiro.ToString("dd/MM/yyyy");
                                }
                                catch
                                {
                                    oPeriodoInputDto.FechaRetiro = null;
                                    employeeDataico.fire_date = string.Empty;
                                }
                                try
                                {
                                    // Columns 3 and 4 are the settlement period start and end. An
                                    // unparseable value leaves both the payload date and its
                                    // InputDto copy null.
                                    fecha = columnas[3];
                                    DateTime FechaLiquidacionInicio = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPeriodoInputDto.FechaLiquidacionInicio = FechaLiquidacionInicio.ToString("dd/MM/yyyy");
                                    oDataicoPayloadDto.initial_settlement_date = FechaLiquidacionInicio.ToString("dd/MM/yyyy");
                                }
                                catch
                                {
                                    oPeriodoInputDto.FechaLiquidacionInicio = null;
                                    oDataicoPayloadDto.initial_settlement_date = null;
                                }
                                try
                                {
                                    fecha = columnas[4];
                                    DateTime FechaLiquidacionFin = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPeriodoInputDto.FechaLiquidacionFin = FechaLiquidacionFin.ToString("dd/MM/yyyy");
                                    oDataicoPayloadDto.final_settlement_date = FechaLiquidacionFin.ToString("dd/MM/yyyy");
                                }
                                catch
                                {
                                    oPeriodoInputDto.FechaLiquidacionFin = null;
                                    oDataicoPayloadDto.final_settlement_date = null;
                                }
                                fecha = columnas[5];
                                // Column 5 is copied as text, and an empty cell becomes null.
                                oPeriodoInputDto.TiempoLaborado = fecha == "" ? null : fecha; // Opcional
                                try
                                {
                                    fecha = columnas[6];
                                    // Column 6 is the issue date of the entry, null when it does
                                    // not parse.
                                    DateTime FechaGen = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPeriodoInputDto.FechaGen = FechaGen.ToString("dd/MM/yyyy");
                                    oDataicoPayloadDto.issue_date = FechaGen.ToString("dd/MM/yyyy");
                                }
                                catch
                                {
                                    oPeriodoInputDto.FechaGen = null;
                                    oDataicoPayloadDto.issue_date = null;
                                }
                                // Column 8 is stored as the employee code, but column 53
                                // overwrites it further down, so the value sent is column 53.
                                // String.Split never yields null entries, so the ?? fallbacks on
                                // this and similar lines leave the text as it is.
                                fecha = columnas[8];
                                employeeDataico.code = fecha ?? string.Empty;

                                oNumeroSecuenciaXMLInputDto.CodigoTrabajador = fecha == "" ? null : fecha;

                                fecha = columnas[9];
                                // Column 9 gives the prefix and column 10 the number. This
                                // Convert.ToInt32 is outside any try, so column 10 must hold an
                                // integer: an empty cell throws FormatException and stops the
                                // batch.
                                oDataicoPayloadDto.prefix = fecha ?? string.Empty;

                                oNumeroSecuenciaXMLInputDto.Prefijo = fecha == "" ? null : fecha;

                                fecha = columnas[10];
                                oDataicoPayloadDto.number = Convert.ToInt32(fecha ?? "0");
                                oNumeroSecuenciaXMLInputDto.Consecutivo = fecha == "" ? null : fecha;

                                // Columns 11 and 12 are read into fecha and replaced before use.
                                // Column 13 is the place-of-generation country.
                                fecha = columnas[11];

                                fecha = columnas[12];
                                fecha = columnas[13];
                                oLugarGeneracionXMLInputDto.Pais = fecha == "" ? null : fecha;

                                fecha = columnas[14];
                                oLugarGeneracionXMLInputDto.DepartamentoEstado = fecha == "" ? null : fecha;
                                // The department and city from columns 14 and 15 are provisional.
                                // Columns 47 and 48 replace them later, and an empty column 47
                                // turns the department into null.
                                employeeDataico.address.department = fecha  ?? string.Empty;

                                fecha = columnas[15];
                                oLugarGeneracionXMLInputDto.MunicipioCiudad = fecha == "" ? null : fecha;
                                employeeDataico.address.city = fecha ?? string.Empty;

                                fecha = columnas[16];
                                oLugarGeneracionXMLInputDto.Idioma = fecha == "" ? null : fecha;
                                try
                                {
                                    // Columns 18 and 19 form the generation timestamp. The date is
                                    // parsed first, then the hours, the minutes and the first two
                                    // characters of the seconds part are added. A column 19 of
                                    // 14:07:09.5 gives T14:07:09 on the column 18 date. If column
                                    // 18 fails, the value is null; the second try then throws and
                                    // leaves it null.
                                    fecha = columnas[18];

                                    DateTime FechaHoraGen = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                                    oInformacionGeneralInputDto.FechaHoraGen = FechaHoraGen.ToString("yyyy-MM-dd");

                                }
                                catch
                                {
                                    oInformacionGeneralInputDto.FechaHoraGen = null;
                                }
                                try
                                {
                                    fecha = columnas[19];
                                    DateTime FechaHoraGen2 = DateTime.ParseExact(oInformacionGeneralInputDto.FechaHoraGen, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    var extractedTimestamp = fecha.Split(':');
                                    FechaHoraGen2 = FechaHoraGen2.AddHours(Convert.ToInt32(extractedTimestamp[0]));
                                    FechaHoraGen2 = FechaHoraGen2.AddMinutes(Convert.ToInt32(extractedTimestamp[1]));
                                    FechaHoraGen2 = FechaHoraGen2.AddSeconds(Convert.ToInt32(extractedTimestamp[2].Substring(0, 2)));
                                    oInformacionGeneralInputDto.FechaHoraGen = FechaHoraGen2.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
                                }
                                catch
                                {
                                    // do nothing
                                }

                                // Column 20 goes to periodicity unchanged, including an empty
                                // string, while the InputDto copy turns empty into null.
                                fecha = columnas[20];
                                oInformacionGeneralInputDto.PeriodoNomina = fecha == "" ? null : fecha;
                                oDataicoPayloadDto.periodicity = fecha;
                                fecha = columnas[21];
                                oInformacionGeneralInputDto.TipoMoneda = fecha == "" ? null : fecha;
                                fecha = columnas[22];
                                oInformacionGeneralInputDto.TRM = fecha == "" ? null : fecha;
                                fecha = columnas[23];
                                // A non-empty column 23 becomes a single note in both models. An
                                // empty one leaves the InputDto's list empty and adds nothing to
                                // the payload.
                                oNominaIndividualInputDto.Notas = new List<String>();
                                if (!string.IsNullOrEmpty(fecha))
                                {
                                    oNominaIndividualInputDto.Notas.Add(fecha);

                                    oDataicoPayloadDto.notes.Add(new PayrollNote
                                    {
                                        Text = fecha
                                    });

                                }
                                fecha = columnas[24];
                                fecha = columnas[25];
                                // Employer data in columns 25 to 35 fills only the employer
                                // InputDto, with empty cells set to null. Column 24 is read and
                                // replaced before use.
                                oEmpleadorInputDto.RazonSocial = fecha == "" ? null : fecha;
                                fecha = columnas[26];
                                oEmpleadorInputDto.PrimerApellido = fecha == "" ? null : fecha;
                                fecha = columnas[27];
                                oEmpleadorInputDto.SegundoApellido = fecha == "" ? null : fecha;
                                fecha = columnas[28];
                                oEmpleadorInputDto.PrimerNombre = fecha == "" ? null : fecha;
                                fecha = columnas[29];
                                oEmpleadorInputDto.OtrosNombres = fecha == "" ? null : fecha;
                                fecha = columnas[30];
                                oEmpleadorInputDto.NIT = fecha == "" ? null : fecha;
                                fecha = columnas[31];
                                oEmpleadorInputDto.DV = fecha == "" ? null : fecha;
                                fecha = columnas[32];
                                oEmpleadorInputDto.Pais = fecha == "" ? null : fecha;
                                fecha = columnas[33];
                                oEmpleadorInputDto.DepartamentoEstado = fecha == "" ? null : fecha;
                                fecha = columnas[34];
                                oEmpleadorInputDto.MunicipioCiudad = fecha == "" ? null : fecha;
                                fecha = columnas[35];
                                oEmpleadorInputDto.Direccion = fecha == "" ? null : fecha;
                                fecha = columnas[36];
                                fecha = columnas[37];
                                // Worker data starts at column 37: worker type, subtype, high-risk
                                // flag, document type and number, surnames, names, workplace
                                // location, integral salary flag, contract type and salary.
                                oTrabajadorInputDto.TipoTrabajador = fecha == "" ? null : fecha;
                                employeeDataico.worker_type = fecha ?? string.Empty;
                                fecha = columnas[38];
                                oTrabajadorInputDto.SubTipoTrabajador = fecha == "" ? null : fecha;
                                employeeDataico.sub_code = fecha ?? string.Empty;
                                fecha = columnas[39];
                                oTrabajadorInputDto.AltoRiesgoPension = fecha == "" ? null : fecha;
                                // The high-risk flag is true only for the text TRUE in any letter
                                // case. Values such as 1, yes or an empty cell all give false.
                                employeeDataico.high_risk = fecha.ToUpper() == "TRUE" ? true : false;
                                fecha = columnas[40];
                                oTrabajadorInputDto.TipoDocumento = fecha == "" ? null : fecha;
                                employeeDataico.identification_type = fecha ?? string.Empty;
                                fecha = columnas[41];
                                oTrabajadorInputDto.NumeroDocumento = fecha == "" ? null : fecha;
                                employeeDataico.identification = fecha ?? string.Empty;
                                fecha = columnas[42];
                                oTrabajadorInputDto.PrimerApellido = fecha == "" ? null : fecha;
                                employeeDataico.last_name = fecha ?? string.Empty;
                                fecha = columnas[43];
                                oTrabajadorInputDto.SegundoApellido = fecha == "" ? null : fecha;
                                // An empty second surname is sent as a single space instead of an
                                // empty string.
                                employeeDataico.second_last_name = fecha == "" ? " " : fecha;
                                fecha = columnas[44];
                                oTrabajadorInputDto.PrimerNombre = fecha == "" ? null : fecha;
                                employeeDataico.first_name = fecha ?? string.Empty;
                                fecha = columnas[45];
                                oTrabajadorInputDto.OtrosNombres = fecha == "" ? null : fecha;
                                employeeDataico.other_names = fecha ?? string.Empty;
                                fecha = columnas[46];
                                oTrabajadorInputDto.LugarTrabajoPais = fecha == "" ? null : fecha;
                                fecha = columnas[47];
                                oTrabajadorInputDto.LugarTrabajoDepartamentoEstado = fecha == "" ? null : fecha;
                                // Columns 47 to 49 give the workplace department, city and street
                                // line, overwriting the values taken from columns 14 and 15.
                                employeeDataico.address.department = fecha == "" ? null : fecha;
                                fecha = columnas[48];
                                oTrabajadorInputDto.LugarTrabajoMunicipioCiudad = fecha == "" ? null : fecha;
                                employeeDataico.address.city = fecha ;
                                fecha = columnas[49];
                                oTrabajadorInputDto.LugarTrabajoDireccion = fecha == "" ? null : fecha;
                                employeeDataico.address.line = fecha;
                                fecha = columnas[50];
                                oTrabajadorInputDto.SalarioIntegral = fecha == "" ? null : fecha;
                                // The integral salary flag follows the same rule as the high-risk
                                // flag: only TRUE in any case gives true.
                                employeeDataico.integral_salary = fecha.ToUpper() == "TRUE" ? true : false;
                                fecha = columnas[51];
                                oTrabajadorInputDto.TipoContrato = fecha == "" ? null : fecha;
                                employeeDataico.contract_type = fecha ?? string.Empty;
                                fecha = columnas[52];
                                oTrabajadorInputDto.Sueldo = fecha == "" ? null : fecha;
                                // Column 52 is the salary. A value that decimal.Parse rejects
                                // under the current culture, including an empty cell, becomes 0
                                // instead of stopping the line.
                                try
                                {
                                    oDataicoPayloadDto.salary = decimal.Parse(fecha);
                                }
                                catch (Exception) {
                                    oDataicoPayloadDto.salary = 0;
                                }
                                fecha = columnas[53];
                                oTrabajadorInputDto.CodigoTrabajador = fecha == "" ? null : fecha;

                                // Column 53 replaces the code taken from column 8 and is the code
                                // the batch carries.
                                employeeDataico.code = fecha ?? string.Empty;

                                fecha = columnas[54];
                                fecha = columnas[55];
                                // Columns 55 to 59 hold the payment form, payment means, bank,
                                // account type and account number; column 54 is skipped. The
                                // account type is upper-cased before sending.
                                oPagoInputDto.Forma = fecha == "" ? null : fecha;
                                fecha = columnas[56];
                                oPagoInputDto.Metodo = fecha == "" ? null : fecha;
                                employeeDataico.payment_means = fecha ?? string.Empty;
                                fecha = columnas[57];
                                oPagoInputDto.Banco = fecha == "" ? null : fecha;
                                employeeDataico.bank = fecha ?? string.Empty;

                                fecha = columnas[58];
                                oPagoInputDto.TipoCuenta = fecha == "" ? null : fecha;
                                employeeDataico.account_type = fecha.ToUpper() ?? string.Empty;

                                fecha = columnas[59];
                                oPagoInputDto.NumeroCuenta = fecha == "" ? null : fecha;
                                employeeDataico.account_number = fecha ?? string.Empty;

                                try
                                {
                                    // Column 61 adds one payment date to payment_date when it
                                    // parses. Column 60 is not read.
                                    fecha = columnas[61];

                                    DateTime FechaPago = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                                    lsFechasPagoInputDto.Add(new FechasPagoInputDto
                                    {
                                        FechaPago = FechaPago.ToString("yyyy-MM-dd")
                                    });

                                    oDataicoPayloadDto.payment_date.Add(FechaPago.ToString("dd/MM/yyyy"));
                                }
                                catch
                                {
                                    // do nothing
                                }

                                // BASICO accrual: column 64 days and column 65 amount. The entry
                                // is added only when both convert, so an empty days cell means no
                                // BASICO entry at all.
                                oDevengadosInputDto.Basico = new BasicoInputDto();
                                fecha = columnas[64];
                                oDevengadosInputDto.Basico.DiasTrabajados = fecha == "" ? null : fecha;
                                try
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "BASICO";
                                    oConceptosDataico.Days = Convert.ToInt32(fecha);
                                    fecha = columnas[65];
                                    oDevengadosInputDto.Basico.SueldoTrabajado = fecha == "" ? null : fecha;
                                    oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                    DevengadosDataico.Add(oConceptosDataico);

                                    oConceptosDataico = null;
                                }
                                catch
                                {
                                    // do nothing
                                }

                                // Preparar el total de Tranporte por empleado
                                oDevengadosInputDto.Transporte = new List<TransporteInputDto>();
                                oDevengadosInputDto.Transporte.Add(new TransporteInputDto());

                                // Scratch target for every decimal.TryParse check on amounts from
                                // here to the last deduction. Each check only asks whether a
                                // column parses and is not zero; the parsed value is not used
                                // afterwards.
                                decimal AportesSaludDecimal = 0;

                                try
                                {
                                    fecha = columnas[67];
                                    // Transport aid from column 67 is added only when it parses to
                                    // a non-zero value. Values such as 0, 0.00 or a blank cell add
                                    // nothing.
                                    if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                    {
                                        oDevengadosInputDto.Transporte.First().AuxilioTransporte = fecha;
                                        PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                        oConceptosDataico.Code = "AUXILIO_DE_TRANSPORTE";
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        DevengadosDataico.Add(oConceptosDataico);
                                        oConceptosDataico = null;
                                    }
                                }
                                catch
                                {
                                    // do nothing
                                }

                                try
                                {
                                    fecha = columnas[68];
                                    string cadena = columnas[69];

                                    // Per-diem accrual from columns 68 (salary part) and 69
                                    // (non-salary part). && binds tighter than ||, so the block
                                    // runs when either column is non-empty and not the literal 0.
                                    // Column 68 is converted before the entry is added, so it must
                                    // hold a number for the entry to appear. Column 69 becomes
                                    // AmountNs only when non-empty and not 0.
                                    if (!string.IsNullOrEmpty(fecha) && fecha != "0" || !string.IsNullOrEmpty(cadena) && cadena != "0")
                                    {
                                        oDevengadosInputDto.Transporte.First().ViaticoManutAlojS = fecha;
                                        PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                        oConceptosDataico.Code = "VIATICO";
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        fecha = columnas[69];
                                        if (!string.IsNullOrEmpty(fecha) && fecha != "0")
                                        {
                                            oDevengadosInputDto.Transporte.First().ViaticoManutAlojNS = fecha;
                                            oConceptosDataico.AmountNs = Convert.ToDecimal(fecha);

                                        }
                                        DevengadosDataico.Add(oConceptosDataico);
                                        oConceptosDataico = null;
                                    }
                                }
                                catch
                                {
                                    // do nothing
                                }
                                // Daytime overtime: column 74 hours, 75 percentage, 76 payment.
                                // The same three-column pattern repeats every seven columns, at
                                // 81, 88, 95, 102, 109 and 116. The block runs only when the hours
                                // column parses as a non-zero decimal.
                                fecha = columnas[74];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    try
                                    {
                                        oDevengadosInputDto.HEDs = new List<HEDInputDto>();
                                        oDevengadosInputDto.HEDs.Add(new HEDInputDto());

                                        // The entry is added inside the first try, before the
                                        // hours are parsed, so it stays in the list even when the
                                        // hours fail to convert.
                                        PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                        oConceptosDataico.Code = "HORA_EXTRA_DIURNA";
                                        DevengadosDataico.Add(oConceptosDataico);

                                        oDevengadosInputDto.HEDs.First().Cantidad = fecha == "" ? null : fecha;
                                        // Each code is added once per line, so First finds the
                                        // entry just created. Hours go through Convert.ToInt32, so
                                        // 2.5 passes the decimal check above but throws here,
                                        // leaving Hours unset on an entry that is still sent.
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_DIURNA");
                                        oConceptosDataico.Hours = Convert.ToInt32(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[75];
                                        // Percentage and payment each have their own try, so a bad
                                        // percentage does not stop the payment from being set. The
                                        // HEDs list exists only if the first try got past its
                                        // creation.
                                        oDevengadosInputDto.HEDs.First().Porcentaje = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_DIURNA");
                                        oConceptosDataico.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[76];
                                        oDevengadosInputDto.HEDs.First().Pago = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_DIURNA");
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Night overtime: column 81 hours, 82 percentage, 83 payment. The
                                // entry is added before the tries, so it is sent even when none of
                                // its three values converts.
                                fecha = columnas[81];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.HENs = new List<HENInputDto>();
                                    oDevengadosInputDto.HENs.Add(new HENInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "HORA_EXTRA_NOCTURNA";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        oDevengadosInputDto.HENs.First().Cantidad = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_NOCTURNA");
                                        oConceptosDataico.Hours = Convert.ToInt32(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[82];
                                        oDevengadosInputDto.HENs.First().Porcentaje = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_NOCTURNA");
                                        oConceptosDataico.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[83];
                                        oDevengadosInputDto.HENs.First().Pago = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_NOCTURNA");
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Night surcharge hours: columns 88, 89 and 90, following the same
                                // rules as the night overtime block.
                                fecha = columnas[88];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.HRNs = new List<HRNInputDto>();
                                    oDevengadosInputDto.HRNs.Add(new HRNInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "HORA_RECARGO_NOCTURNO";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        oDevengadosInputDto.HRNs.First().Cantidad = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_NOCTURNO");
                                        oConceptosDataico.Hours = Convert.ToInt32(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[89];
                                        oDevengadosInputDto.HRNs.First().Porcentaje = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_NOCTURNO");
                                        oConceptosDataico.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[90];
                                        oDevengadosInputDto.HRNs.First().Pago = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_NOCTURNO");
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Holiday daytime overtime: columns 95, 96 and 97, with the entry
                                // added before its three conversions.
                                fecha = columnas[95];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.HEDDFs = new List<HEDDFInputDto>();
                                    oDevengadosInputDto.HEDDFs.Add(new HEDDFInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "HORA_EXTRA_DIURNA_DF";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        oDevengadosInputDto.HEDDFs.First().Cantidad = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_DIURNA_DF");
                                        oConceptosDataico.Hours = Convert.ToInt32(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[96];
                                        oDevengadosInputDto.HEDDFs.First().Porcentaje = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_DIURNA_DF");
                                        oConceptosDataico.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[97];
                                        oDevengadosInputDto.HEDDFs.First().Pago = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_DIURNA_DF");
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Holiday daytime surcharge: columns 102, 103 and 104.
                                fecha = columnas[102];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.HRDDFs = new List<HRDDFInputDto>();
                                    oDevengadosInputDto.HRDDFs.Add(new HRDDFInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "HORA_RECARGO_DIURNA_DF";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        oDevengadosInputDto.HRDDFs.First().Cantidad = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_DIURNA_DF");
                                        oConceptosDataico.Hours = Convert.ToInt32(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[103];
                                        oDevengadosInputDto.HRDDFs.First().Porcentaje = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_DIURNA_DF");
                                        oConceptosDataico.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[104];
                                        oDevengadosInputDto.HRDDFs.First().Pago = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_DIURNA_DF");
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Holiday night overtime: columns 109, 110 and 111.
                                fecha = columnas[109];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.HENDFs = new List<HENDFInputDto>();
                                    oDevengadosInputDto.HENDFs.Add(new HENDFInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "HORA_EXTRA_NOCTURNA_DF";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        oDevengadosInputDto.HENDFs.First().Cantidad = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_NOCTURNA_DF");
                                        oConceptosDataico.Hours = Convert.ToInt32(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[110];
                                        oDevengadosInputDto.HENDFs.First().Porcentaje = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_NOCTURNA_DF");
                                        oConceptosDataico.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[111];
                                        oDevengadosInputDto.HENDFs.First().Pago = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_EXTRA_NOCTURNA_DF");
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Holiday night surcharge: columns 116, 117 and 118.
                                fecha = columnas[116];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.HRNDFs = new List<HRNDFInputDto>();
                                    oDevengadosInputDto.HRNDFs.Add(new HRNDFInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "HORA_RECARGO_NOCTURNO_DF";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        oDevengadosInputDto.HRNDFs.First().Cantidad = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_NOCTURNO_DF");
                                        oConceptosDataico.Hours = Convert.ToInt32(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[117];
                                        oDevengadosInputDto.HRNDFs.First().Porcentaje = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_NOCTURNO_DF");
                                        oConceptosDataico.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[118];
                                        oDevengadosInputDto.HRNDFs.First().Pago = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "HORA_RECARGO_NOCTURNO_DF");
                                        oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // The vacation container is always created, but entries are added
                                // only below. Common vacations use column 121 start, 122 end, 123
                                // days and 124 payment. They are added when column 123 or 124 is
                                // non-empty and not 0.
                                oDevengadosInputDto.Vacaciones = new VacacionesInputDto();
                                fecha = columnas[121];

                                string fechaFinalVacacion = columnas[123];
                                string PagoVacacionesComun = columnas[124];
                                if (!string.IsNullOrEmpty(fechaFinalVacacion) && fechaFinalVacacion != "0" || !string.IsNullOrEmpty(PagoVacacionesComun) && PagoVacacionesComun != "0")
                                {
                                    oDevengadosInputDto.Vacaciones.VacacionesComunes = new VacacionesComunesInputDto();

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "VACACION";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        DateTime FechaInicio = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Vacaciones.VacacionesComunes.FechaInicio = FechaInicio.ToString("yyyy-MM-dd");
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "VACACION");
                                        oConceptosDataico.InitialDate = FechaInicio.ToString("dd/MM/yyyy");
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[122];
                                        DateTime FechaFin = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Vacaciones.VacacionesComunes.FechaFin = FechaFin.ToString("yyyy-MM-dd");
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "VACACION");
                                        oConceptosDataico.FinalDate = FechaFin.ToString("dd/MM/yyyy");
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[123];


                                        oDevengadosInputDto.Vacaciones.VacacionesComunes.Cantidad = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "VACACION");

                                        string fechaAux = columnas[124];
                                        // A payment without days sends 0 days. For example, days
                                        // empty and payment 350000 give Days 0 and Amount 350000.
                                        if (!String.IsNullOrEmpty(fechaAux) && String.IsNullOrEmpty(fecha)) { fecha = "0"; }

                                        oConceptosDataico.Days = Convert.ToInt32(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[124];
                                        oDevengadosInputDto.Vacaciones.VacacionesComunes.Pago = fecha == "" ? null : fecha;
                                        oConceptosDataico = DevengadosDataico.First(x => x.Code == "VACACION");
                                        // An empty or 0 payment sends Amount 0 instead of leaving
                                        // the amount unset.
                                        if (!string.IsNullOrEmpty(fecha) && fecha != "0")
                                        {
                                            oConceptosDataico.Amount = Convert.ToDecimal(fecha);
                                        }
                                        else
                                        {
                                            oConceptosDataico.Amount = 0;
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }


                                // Compensated vacations: column 126 days, which must parse as
                                // non-zero, and column 127 payment.
                                fecha = columnas[126];

                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.Vacaciones.VacacionesCompensadas = new VacacionesCompensadasInputDto();

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "VACACION_COMPENSADA";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Vacaciones.VacacionesCompensadas.Cantidad = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "VACACION_COMPENSADA");
                                        oConceptosDataico2.Days = Convert.ToInt32(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[127];
                                        oDevengadosInputDto.Vacaciones.VacacionesCompensadas.Pago = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "VACACION_COMPENSADA");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Bonus (PRIMA): column 129 days, 130 payment, 131 non-salary
                                // payment. The variable named PagoVacacionesComun is reused here
                                // to hold column 131. The block runs when column 129 or 131 is
                                // non-empty and not 0; a payment in column 130 alone does not
                                // trigger it.
                                fecha = columnas[129];
                                PagoVacacionesComun = columnas[131];
                                if (!string.IsNullOrEmpty(fecha) && fecha != "0" || !string.IsNullOrEmpty(PagoVacacionesComun) && PagoVacacionesComun != "0")
                                {
                                    oDevengadosInputDto.Primas = new PrimasInputDto();

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "PRIMA";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Primas.Cantidad = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "PRIMA");
                                        oConceptosDataico2.Days = Convert.ToInt32(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[130];
                                        oDevengadosInputDto.Primas.Pago = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "PRIMA");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[131];
                                        oDevengadosInputDto.Primas.PagoNS = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "PRIMA");
                                        oConceptosDataico2.AmountNs = Convert.ToDecimal(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Severance (CESANTIAS): the payment in column 133 triggers the
                                // block, with 134 the percentage and 135 the interest.
                                fecha = columnas[133];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.Cesantias = new CesantiasInputDto();

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "CESANTIAS";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Cesantias.Pago = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "CESANTIAS");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[134];
                                        oDevengadosInputDto.Cesantias.Porcentaje = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "CESANTIAS");
                                        oConceptosDataico2.Percentage = Convert.ToDecimal(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[135];
                                        oDevengadosInputDto.Cesantias.PagoIntereses = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "CESANTIAS");
                                        oConceptosDataico2.CesantiasInterest = Convert.ToDecimal(fecha);
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Disabilities use pipe-separated lists in columns 137 to 141, one
                                // element per disability: start dates, end dates, days, type and
                                // amount. Column 137 fixes the count and elements match by
                                // position, so two dates in 137 and 3|5 in 139 give Days 3 and 5.
                                // If a later column has more elements than 137, the extra index
                                // throws and the rest of that column is skipped.
                                fecha = columnas[137];
                                if ( !string.IsNullOrEmpty(fecha))
                                {
                                    oDevengadosInputDto.Incapacidades = new List<IncapacidadInputDto>();
                                    try
                                    {
                                        fecha = columnas[137];
                                        string[] fechaInicioIncapacidad = fecha.Split('|');
                                        for (int i = 0; i < fechaInicioIncapacidad.Length; i++)
                                        {
                                            oDevengadosInputDto.Incapacidades.Add(new IncapacidadInputDto());
                                            PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                            oConceptosDataico.Code = "INCAPACIDAD";
                                            // These entries go to a list of their own, which is
                                            // appended after every other accrual once the line is
                                            // complete.
                                            lsIncapacidadInputDto.Add(oConceptosDataico);
                                        }
                                        for (int i = 0; i < fechaInicioIncapacidad.Length; i++)
                                        {
                                            DateTime FechaInicio = DateTime.ParseExact(fechaInicioIncapacidad[i], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                            oDevengadosInputDto.Incapacidades[i].FechaInicio = FechaInicio.ToString("yyyy-MM-dd");
                                            lsIncapacidadInputDto[i].InitialDate = FechaInicio.ToString("dd/MM/yyyy");
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }

                                    try
                                    {
                                        fecha = columnas[138];
                                        string[] fechaFinIncapacidad = fecha.Split('|');
                                        for (int i = 0; i < fechaFinIncapacidad.Length; i++)
                                        {
                                            DateTime FechaFin = DateTime.ParseExact(fechaFinIncapacidad[i], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                            oDevengadosInputDto.Incapacidades[i].FechaFin = FechaFin.ToString("yyyy-MM-dd");
                                            lsIncapacidadInputDto[i].FinalDate = FechaFin.ToString("dd/MM/yyyy");
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[139];
                                        string[] cantidadincapacidad = fecha.Split('|');
                                        for (int i = 0; i < cantidadincapacidad.Length; i++)
                                        {
                                            oDevengadosInputDto.Incapacidades[i].Cantidad = cantidadincapacidad[i];
                                            lsIncapacidadInputDto[i].Days = Convert.ToInt32(cantidadincapacidad[i]);

                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[140];
                                        string[] LicenciaMatpeternidaTipo = fecha.Split('|');
                                        for (int i = 0; i < LicenciaMatpeternidaTipo.Length; i++)
                                        {
                                            oDevengadosInputDto.Incapacidades[i].Tipo = LicenciaMatpeternidaTipo[i];
                                            lsIncapacidadInputDto[i].MedicalLeaveType = LicenciaMatpeternidaTipo[i];
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[141];
                                        string[] pagoIncapacidad = fecha.Split('|');
                                        for (int i = 0; i < pagoIncapacidad.Length; i++)
                                        {
                                            oDevengadosInputDto.Incapacidades[i].Pago = Convert.ToString(pagoIncapacidad[i]);
                                            lsIncapacidadInputDto[i].Amount = Convert.ToDecimal(pagoIncapacidad[i]);

                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // The leave container is always created. Maternity or paternity
                                // leave uses column 144 start, 145 end, 146 days and 147 payment.
                                // The block runs whenever column 144 is non-empty, even if it is
                                // not a valid date, in which case the entry has no initial date.
                                oDevengadosInputDto.Licencias = new LicenciasInputDto();

                                fecha = columnas[144];
                                if (!string.IsNullOrEmpty(fecha))
                                {
                                    oDevengadosInputDto.Licencias.LicenciaMP = new List<LicenciaMPInputDto>();
                                    oDevengadosInputDto.Licencias.LicenciaMP.Add(new LicenciaMPInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "LICENCIA_PATERNIDAD";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        DateTime FechaInicio = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Licencias.LicenciaMP.First().FechaInicio = FechaInicio.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_PATERNIDAD");
                                        oConceptosDataico2.InitialDate = FechaInicio.ToString("dd/MM/yyyy");
                                        oConceptosDataico2 = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[145];
                                        DateTime FechaFin = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Licencias.LicenciaMP.First().FechaFin = FechaFin.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_PATERNIDAD");
                                        oConceptosDataico2.FinalDate = FechaFin.ToString("dd/MM/yyyy");
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[146];
                                        oDevengadosInputDto.Licencias.LicenciaMP.First().Cantidad = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_PATERNIDAD");
                                        oConceptosDataico2.Days = Convert.ToInt32(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[147];
                                        oDevengadosInputDto.Licencias.LicenciaMP.First().Pago = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_PATERNIDAD");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Paid leave: columns 149 to 152, with the same layout and trigger
                                // rule as the previous block.
                                fecha = columnas[149];
                                if (!string.IsNullOrEmpty(fecha) )
                                {
                                    oDevengadosInputDto.Licencias.LicenciaR = new List<LicenciaRInputDto>();
                                    oDevengadosInputDto.Licencias.LicenciaR.Add(new LicenciaRInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "LICENCIA_REMUNERADA";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        DateTime FechaInicio = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Licencias.LicenciaR.First().FechaInicio = FechaInicio.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_REMUNERADA");
                                        oConceptosDataico2.InitialDate = FechaInicio.ToString("dd/MM/yyyy");

                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[150];
                                        DateTime FechaFin = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Licencias.LicenciaR.First().FechaFin = FechaFin.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_REMUNERADA");
                                        oConceptosDataico2.FinalDate = FechaFin.ToString("dd/MM/yyyy");

                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[151];
                                        oDevengadosInputDto.Licencias.LicenciaR.First().Cantidad = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_REMUNERADA");
                                        oConceptosDataico2.Days = Convert.ToInt32(fecha);

                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[152];
                                        oDevengadosInputDto.Licencias.LicenciaR.First().Pago = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_REMUNERADA");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);

                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Unpaid leave: column 154 start, 155 end and 156 days. No amount
                                // column is read for it.
                                fecha = columnas[154];
                                if (!string.IsNullOrEmpty(fecha))
                                {
                                    oDevengadosInputDto.Licencias.LicenciaNR = new List<LicenciaNRInputDto>();
                                    oDevengadosInputDto.Licencias.LicenciaNR.Add(new LicenciaNRInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "LICENCIA_NO_REMUNERADA";
                                    DevengadosDataico.Add(oConceptosDataico);

                                    try
                                    {
                                        DateTime FechaInicio = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Licencias.LicenciaNR.First().FechaInicio = FechaInicio.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_NO_REMUNERADA");
                                        oConceptosDataico2.InitialDate = FechaInicio.ToString("dd/MM/yyyy");
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[155];
                                        DateTime FechaFin = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.Licencias.LicenciaNR.First().FechaFin = FechaFin.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_NO_REMUNERADA");
                                        oConceptosDataico2.FinalDate = FechaFin.ToString("dd/MM/yyyy");
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[156];
                                        oDevengadosInputDto.Licencias.LicenciaNR.First().Cantidad = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "LICENCIA_NO_REMUNERADA");
                                        oConceptosDataico2.Days = Convert.ToInt32(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Bonuses: column 158 salary part and 159 non-salary part. The
                                // block runs when either is non-empty and not 0, and each part is
                                // set only when it is not 0.
                                fecha = columnas[158];
                                string Cadena6 = columnas[159];

                                if (!string.IsNullOrEmpty(fecha) && fecha != "0" || !string.IsNullOrEmpty(Cadena6) && Cadena6 != "0")
                                {
                                    oDevengadosInputDto.Bonificaciones = new List<BonificacionInputDto>();
                                    oDevengadosInputDto.Bonificaciones.Add(new BonificacionInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "BONIFICACION";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        if (fecha != "0")
                                        {
                                            oDevengadosInputDto.Bonificaciones.First().BonificacionS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "BONIFICACION");
                                            oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[159];
                                        if (fecha != "0")
                                        {
                                            oDevengadosInputDto.Bonificaciones.First().BonificacionNS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "BONIFICACION");
                                            oConceptosDataico2.AmountNs = Convert.ToDecimal(fecha);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Aids: column 162 salary part and 163 non-salary part, following
                                // the same rules as bonuses. The InputDto list is created even
                                // when no aid is added.
                                oDevengadosInputDto.Auxilios = new List<AuxilioInputDto>();

                                fecha = columnas[162];
                                string Cadena7 = columnas[163];
                                if (!string.IsNullOrEmpty(fecha) && fecha != "0" || !string.IsNullOrEmpty(Cadena7) && Cadena7 != "0")
                                {
                                    oDevengadosInputDto.Auxilios.Add(new AuxilioInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "AUXILIO";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        if (fecha != "0")
                                        {
                                            oDevengadosInputDto.Auxilios.First().AuxilioS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "AUXILIO");
                                            oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[163];
                                        if (fecha != "0")
                                        {
                                            oDevengadosInputDto.Auxilios.First().AuxilioNS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "AUXILIO");
                                            oConceptosDataico2.AmountNs = Convert.ToDecimal(fecha);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Legal strike: column 166 start, 167 end and 168 days, triggered
                                // by a non-empty start.
                                fecha = columnas[166];
                                if (!string.IsNullOrEmpty(fecha))
                                {
                                    oDevengadosInputDto.HuelgasLegales = new List<HuelgaLegalInputDto>();
                                    oDevengadosInputDto.HuelgasLegales.Add(new HuelgaLegalInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "HUELGA_LEGAL";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        DateTime FechaInicio = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.HuelgasLegales.First().FechaInicio = FechaInicio.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "HUELGA_LEGAL");
                                        oConceptosDataico2.InitialDate = FechaInicio.ToString("dd/MM/yyyy");
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[167];
                                        DateTime FechaFin = DateTime.ParseExact(fecha, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDevengadosInputDto.HuelgasLegales.First().FechaFin = FechaFin.ToString("yyyy-MM-dd");
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "HUELGA_LEGAL");
                                        oConceptosDataico2.FinalDate = FechaFin.ToString("dd/MM/yyyy");
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[168];
                                        oDevengadosInputDto.HuelgasLegales.First().Cantidad = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "HUELGA_LEGAL");
                                        oConceptosDataico2.Days = Convert.ToInt32(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Configuration entry 6319 set to DETALLE, in any letter case,
                                // switches other concepts to a repeated layout. Any other value
                                // reads a single concept from columns 171 to 173.
                                string ModoOtrosConceptos = Motor.LeerConfiguracion(6319, "");

                                if (ModoOtrosConceptos.ToUpper() == "DETALLE")
                                {
                                    // Walks triples of description, salary amount and non-salary
                                    // amount. Concepto starts at 171, the body adds 2 and the loop
                                    // adds 1, so triples start at 171, 174 and so on up to 207:
                                    // thirteen in all, covering columns 171 to 209. A triple is
                                    // added only if one of its amounts is non-empty and not 0.
                                    for (int Concepto = 171; Concepto <= 208; Concepto++)
                                    {
                                        string DescOtrosConceptos = columnas[Concepto];
                                        string DevenOtrosConceptos = columnas[Concepto + 1];
                                        string DecenOtrosConceptos = columnas[Concepto + 2];
                                        Concepto += 2;

                                        if (!string.IsNullOrEmpty(DevenOtrosConceptos) && DevenOtrosConceptos != "0" || !string.IsNullOrEmpty(DecenOtrosConceptos) && DecenOtrosConceptos != "0")
                                        {
                                            PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                            try
                                            {
                                                if (DevenOtrosConceptos != "" && DevenOtrosConceptos != "0")
                                                    oConceptosDataico.Amount = Convert.ToDecimal(DevenOtrosConceptos);
                                            }
                                            catch
                                            {
                                                // do nothing
                                            }
                                            try
                                            {
                                                if (DecenOtrosConceptos != "" && DecenOtrosConceptos != "0")
                                                    oConceptosDataico.AmountNs = Convert.ToDecimal(DecenOtrosConceptos);
                                            }
                                            catch
                                            {
                                                // do nothing
                                            }
                                            oConceptosDataico.Description = DescOtrosConceptos;
                                            oConceptosDataico.Code = "OTRO_CONCEPTO";
                                            DevengadosDataico.Add(oConceptosDataico);
                                            oConceptosDataico = null;
                                        }
                                    }
                                }
                                else
                                {
                                    // Single other concept: column 172 salary amount, 173
                                    // non-salary amount and 171 description, with the same
                                    // non-empty-and-not-0 trigger.
                                    fecha = columnas[172];
                                    string Cadena2 = columnas[173];
                                    if (!string.IsNullOrEmpty(fecha) && fecha != "0" || !string.IsNullOrEmpty(Cadena2) && Cadena2 != "0")
                                    {
                                        oDevengadosInputDto.OtrosConceptos = new List<OtroConceptoInputDto>();
                                        oDevengadosInputDto.OtrosConceptos.Add(new OtroConceptoInputDto());

                                        PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                        oConceptosDataico.Code = "OTRO_CONCEPTO";
                                        DevengadosDataico.Add(oConceptosDataico);
                                        try
                                        {
                                            oDevengadosInputDto.OtrosConceptos.First().ConceptoS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "OTRO_CONCEPTO");
                                            if (fecha != "" && fecha != "0") oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                        }
                                        catch
                                        {
                                            // do nothing
                                        }
                                        try
                                        {
                                            fecha = columnas[173];
                                            oDevengadosInputDto.OtrosConceptos.First().ConceptoNS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "OTRO_CONCEPTO");
                                            if (fecha != "" && fecha != "0") oConceptosDataico2.AmountNs = Convert.ToDecimal(fecha);
                                        }
                                        catch
                                        {
                                            // do nothing
                                        }
                                        try
                                        {
                                            fecha = columnas[171];
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "OTRO_CONCEPTO");
                                            oConceptosDataico2.Description = fecha;
                                        }
                                        catch
                                        {
                                            // do nothing
                                        }
                                    }
                                }

                                // Compensation: column 212 ordinary, which must parse as non-zero
                                // to trigger the block, and 213 extraordinary.
                                fecha = columnas[212];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.Compensaciones = new List<CompensacionInputDto>();
                                    oDevengadosInputDto.Compensaciones.Add(new CompensacionInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "COMPENSACION";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        fecha = columnas[212];
                                        oDevengadosInputDto.Compensaciones.First().CompensacionO = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "COMPENSACION");
                                        oConceptosDataico2.OrdinaryCompensation = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[213];
                                        oDevengadosInputDto.Compensaciones.First().CompensacionE = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "COMPENSACION");
                                        oConceptosDataico2.ExtraordinaryCompensation = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Voucher bonuses: columns 216 and 217 are the salary and
                                // non-salary parts, and 218 and 219 the food variant. Each pair
                                // has its own trigger and produces its own accrual code.
                                fecha = columnas[216];
                                string Cadena3 = columnas[217];
                                string Cadena4 = columnas[218];
                                string Cadena5 = columnas[219];
                                if (!string.IsNullOrEmpty(fecha) && fecha != "0" || !string.IsNullOrEmpty(Cadena3) && Cadena3 != "0")
                                {
                                    oDevengadosInputDto.BonoEPCTVs = new List<BonoEPCTVInputDto>();
                                    oDevengadosInputDto.BonoEPCTVs.Add(new BonoEPCTVInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "BONO_EPCTV";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        if (fecha != "0")
                                        {
                                            oDevengadosInputDto.BonoEPCTVs.First().PagoS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "BONO_EPCTV");
                                            oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[217];
                                        if (fecha != "0")
                                        {
                                            oDevengadosInputDto.BonoEPCTVs.First().PagoNS = fecha == "" ? null : fecha;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "BONO_EPCTV");
                                            oConceptosDataico2.AmountNs = Convert.ToDecimal(fecha);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                if (!string.IsNullOrEmpty(Cadena4) && Cadena4 != "0" || !string.IsNullOrEmpty(Cadena5) && Cadena5 != "0")
                                {
                                    oDevengadosInputDto.BonoEPCTVs = new List<BonoEPCTVInputDto>();
                                    oDevengadosInputDto.BonoEPCTVs.Add(new BonoEPCTVInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "BONO_EPCTV_ALIMENTACION";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        if (Cadena4 != "0")
                                        {
                                            oDevengadosInputDto.BonoEPCTVs.First().PagoAlimentacionS = Cadena4 == "" ? null : Cadena4;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "BONO_EPCTV_ALIMENTACION");
                                            oConceptosDataico2.Amount = Convert.ToDecimal(Cadena4);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        Cadena5 = columnas[219];
                                        if (Cadena5 != "0")
                                        {
                                            oDevengadosInputDto.BonoEPCTVs.First().PagoAlimentacionNS = Cadena5 == "" ? null : Cadena5;
                                            PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "BONO_EPCTV_ALIMENTACION");
                                            oConceptosDataico2.AmountNs = Convert.ToDecimal(Cadena5);
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Commission from column 221, added when it parses as non-zero.
                                fecha = columnas[221];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.Comisiones = new List<ComisionInputDto>();
                                    oDevengadosInputDto.Comisiones.Add(new ComisionInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "COMISION";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Comisiones.First().Comision = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "COMISION");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Third-party payment accrual from column 223. The same code also
                                // appears among the deductions, but that is a separate list, so
                                // lookups by code do not collide.
                                fecha = columnas[223];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDevengadosInputDto.PagosTerceros = new List<PagoTerceroInputDto>();
                                    oDevengadosInputDto.PagosTerceros.Add(new PagoTerceroInputDto());

                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "PAGO_TERCERO";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.PagosTerceros.First().PagoTercero = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "PAGO_TERCERO");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Advance accrual from column 225. The InputDto list is created
                                // with one empty element even when no advance is present.
                                oDevengadosInputDto.Anticipos = new List<AnticipoInputDto>();
                                oDevengadosInputDto.Anticipos.Add(new AnticipoInputDto());
                                fecha = columnas[225];

                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "ANTICIPO";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Anticipos.First().Anticipo = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "ANTICIPO");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Uniform allowance from column 226. This and the next five
                                // blocks, columns 226 to 231, each add one single-amount accrual
                                // when the value is non-zero.
                                fecha = columnas[226];

                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "DOTACION";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Dotacion = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "DOTACION");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Internship support from column 227.
                                fecha = columnas[227];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "APOYO_PRACTICA";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.ApoyoSost = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "APOYO_PRACTICA");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Telework from column 228.
                                fecha = columnas[228];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "TELETRABAJO";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Teletrabajo = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "TELETRABAJO");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Retirement bonus from column 229.
                                fecha = columnas[229];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "BONIFICACION_RETIRO";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.BonifRetiro = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "BONIFICACION_RETIRO");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }


                                // Indemnity from column 230.
                                fecha = columnas[230];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "INDEMNIZACION";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Indemnizacion = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "INDEMNIZACION");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Refund accrual from column 231. The same REINTEGRO code is used
                                // again among the deductions, in the other list.
                                fecha = columnas[231];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    PayrollAccrualV1 oConceptosDataico = new PayrollAccrualV1();
                                    oConceptosDataico.Code = "REINTEGRO";
                                    DevengadosDataico.Add(oConceptosDataico);
                                    try
                                    {
                                        oDevengadosInputDto.Reintegro = fecha == "" ? null : fecha;
                                        PayrollAccrualV1 oConceptosDataico2 = DevengadosDataico.First(x => x.Code == "REINTEGRO");
                                        oConceptosDataico2.Amount = Convert.ToDecimal(fecha);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Deductions start here and go to deduccionList. Health: the
                                // percentage in column 234 triggers the block, and column 235
                                // holds the amount.
                                fecha = columnas[234];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDeduccionInputDto.Salud = new SaludInputDto();

                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "SALUD"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Salud.Porcentaje = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "SALUD");
                                        oDeduccionDataicoDto.Percentage = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[235];
                                        oDeduccionInputDto.Salud.Deduccion = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "SALUD");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Pension fund: the trigger is column 238, the amount, and column
                                // 237 holds the percentage. This is the reverse of the health
                                // block, where the percentage triggers.
                                fecha = columnas[238];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "FONDO_PENSION"
                                    });

                                    oDeduccionInputDto.FondoPension = new FondoPensionInputDto();
                                    try
                                    {
                                        fecha = columnas[237];
                                        oDeduccionInputDto.FondoPension.Porcentaje = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "FONDO_PENSION");
                                        oDeduccionDataicoDto.Percentage = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[238];
                                        oDeduccionInputDto.FondoPension.Deduccion = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "FONDO_PENSION");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Solidarity fund: column 240 percentage and 241 amount. The
                                // FondoSP InputDto is created even when neither fund applies.
                                oDeduccionInputDto.FondoSP = new FondoSPInputDto();
                                fecha = columnas[240];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "FONDO_SOLIDARIDAD_PENSIONAL"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.FondoSP.Porcentaje = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "FONDO_SOLIDARIDAD_PENSIONAL");
                                        oDeduccionDataicoDto.Percentage = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[241];
                                        oDeduccionInputDto.FondoSP.Deduccion = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "FONDO_SOLIDARIDAD_PENSIONAL");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Subsistence fund: column 242 percentage and 243 amount. It
                                // writes into the same FondoSP InputDto as the solidarity fund but
                                // adds a separate deduction code.
                                fecha = columnas[242];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "FONDO_SUBSISTENCIA"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.FondoSP.PorcentajeSub = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "FONDO_SUBSISTENCIA");
                                        oDeduccionDataicoDto.Percentage = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[243];
                                        oDeduccionInputDto.FondoSP.DeduccionSub = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "FONDO_SUBSISTENCIA");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Union dues: column 246 percentage, which triggers the block, and
                                // 247 amount.
                                fecha = columnas[246];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDeduccionInputDto.Sindicatos = new List<SindicatoInputDto>();
                                    oDeduccionInputDto.Sindicatos.Add(new SindicatoInputDto());
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "SINDICATO"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Sindicatos.First().Porcentaje = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "SINDICATO");
                                        oDeduccionDataicoDto.Percentage = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[247];
                                        oDeduccionInputDto.Sindicatos.First().Deduccion = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "SINDICATO");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);

                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }


                                // Public sanction from column 250. The private sanction from
                                // column 251 follows, and each adds a SANCION entry of its own
                                // when non-zero.
                                fecha = columnas[250];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDeduccionInputDto.Sanciones = new List<SancionInputDto>();
                                    oDeduccionInputDto.Sanciones.Add(new SancionInputDto());
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "SANCION"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Sanciones.First().SancionPublic = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "SANCION");
                                        oDeduccionDataicoDto.PublicSanction = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                fecha = columnas[251];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDeduccionInputDto.Sanciones = new List<SancionInputDto>();
                                    oDeduccionInputDto.Sanciones.Add(new SancionInputDto());
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "SANCION"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Sanciones.First().SancionPriv = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "SANCION");
                                        oDeduccionDataicoDto.PrivateSanction = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Loan deduction: a non-empty column 254 gives the description and
                                // column 255 the amount. No numeric check guards the trigger, so a
                                // text description is enough.
                                fecha = columnas[254];
                                if (!string.IsNullOrEmpty(fecha))
                                {
                                    oDeduccionInputDto.Libranzas = new List<LibranzaInputDto>();
                                    oDeduccionInputDto.Libranzas.Add(new LibranzaInputDto());
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "LIBRANZA"
                                    });
                                    try
                                    {
                                        LibranzaInputDto liberanzaInput = oDeduccionInputDto.Libranzas.First();
                                        liberanzaInput.Descripcion = fecha == "" ? "DESCRP_LIBRANZA" : fecha;

                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "LIBRANZA");
                                        oDeduccionDataicoDto.Description = fecha == "" ? "DESCRP_LIBRANZA" : fecha;

                                        liberanzaInput = null; oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                    try
                                    {
                                        fecha = columnas[255];
                                        LibranzaInputDto liberanzaInput = oDeduccionInputDto.Libranzas.First();
                                        liberanzaInput.Deduccion = fecha == "" ? null : fecha;

                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "LIBRANZA");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);

                                        liberanzaInput = null; oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Third-party payment deduction from column 257.
                                fecha = columnas[257];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDeduccionInputDto.PagosTerceros = new List<PagoTerceroInputDto>();
                                    oDeduccionInputDto.PagosTerceros.Add(new PagoTerceroInputDto());
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "PAGO_TERCERO"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.PagosTerceros.First().PagoTercero = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "PAGO_TERCERO");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);

                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Advance deduction from column 259.
                                fecha = columnas[259];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    oDeduccionInputDto.Anticipos = new List<AnticipoInputDto>();
                                    oDeduccionInputDto.Anticipos.Add(new AnticipoInputDto());
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "ANTICIPO"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Anticipos.First().Anticipo = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "ANTICIPO");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }


                                // Other deduction from column 261. Its description is the fixed
                                // text OTRA_DEDUCCION, not a column value.
                                oDeduccionInputDto.OtrasDeducciones = new List<OtrasDeduccionInputDto>();
                                oDeduccionInputDto.OtrasDeducciones.Add(new OtrasDeduccionInputDto());
                                fecha = columnas[261];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {


                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "OTRA_DEDUCCION"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.OtrasDeducciones.First().OtraDeduccion = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "OTRA_DEDUCCION");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto.Description = "OTRA_DEDUCCION";
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Columns 262 to 270 each add a single-amount deduction when
                                // non-zero: voluntary pension, withholding, AFC, cooperative, tax
                                // garnishment, complementary plans, education, refund and debt.
                                fecha = columnas[262];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "PENSION_VOLUNTARIA"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.PensionVoluntaria = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "PENSION_VOLUNTARIA");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Withholding from column 263.
                                fecha = columnas[263];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "RETENCION_FUENTE"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.RetencionFuente = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "RETENCION_FUENTE");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // AFC from column 264.
                                fecha = columnas[264];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "AFC"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.AFC = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "AFC");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Cooperative from column 265.
                                fecha = columnas[265];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "COOPERATIVA"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Cooperativa = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "COOPERATIVA");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Tax garnishment from column 266.
                                fecha = columnas[266];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "EMBARGO_FISCAL"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.EmbargoFiscal = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "EMBARGO_FISCAL");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Complementary plans from column 267.
                                fecha = columnas[267];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "PLANES_COMPLEMENTARIOS"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.PlanComplementarios = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "PLANES_COMPLEMENTARIOS");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Education from column 268.
                                fecha = columnas[268];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "EDUCACION"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Educacion = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "EDUCACION");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Refund deduction from column 269. It sits in deduccionList,
                                // apart from the accrual with the same code.
                                fecha = columnas[269];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "REINTEGRO"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Reintegro = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "REINTEGRO");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Debt from column 270, the highest index read, which sets the
                                // 271-field minimum per line.
                                fecha = columnas[270];
                                if (!string.IsNullOrEmpty(fecha) && decimal.TryParse(fecha, out AportesSaludDecimal) && AportesSaludDecimal != 0)
                                {
                                    deduccionList.Add(new PayrollDeductionV1()
                                    {
                                        Code = "DEUDA"
                                    });
                                    try
                                    {
                                        oDeduccionInputDto.Deuda = fecha == "" ? null : fecha;
                                        PayrollDeductionV1 oDeduccionDataicoDto = deduccionList.First(x => x.Code == "DEUDA");
                                        oDeduccionDataicoDto.Amount = Convert.ToDecimal(fecha);
                                        oDeduccionDataicoDto = null;
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // The lists are attached by reference. Appending the disability
                                // entries to DevengadosDataico afterwards still puts them into the
                                // payload's accruals, after every other accrual.
                                oDataicoPayloadDto.employee = employeeDataico;
                                oDataicoPayloadDto.deductions = deduccionList;
                                oDataicoPayloadDto.accruals = DevengadosDataico;
                                DevengadosDataico.AddRange(lsIncapacidadInputDto);
                                ListadoDataico.Add(oDataicoPayloadDto);

                                // Setting these locals to null only drops the local references.
                                // The payload added to ListadoDataico keeps its own.
                                employeeDataico = null;
                                deduccionList = null;
                                DevengadosDataico = null;
                                lsIncapacidadInputDto = null;
                                oDataicoPayloadDto = null;

                                oPeriodoInputDto = null;

                                oNumeroSecuenciaXMLInputDto = null;

                                oLugarGeneracionXMLInputDto = null;

                                oInformacionGeneralInputDto = null;

                                oEmpleadorInputDto = null;

                                oTrabajadorInputDto = null;

                                oPagoInputDto = null;

                                lsFechasPagoInputDto = null;

                                oDevengadosInputDto = null;

                                oDeduccionInputDto = null;

                                oNominaIndividualInputDto = null;

                                columnas = null; fecha = null;
                            }

                            line2 = null;

                            // One sequence code is taken for the whole batch before sending and is
                            // used for both the success record and the error record.
                            long Secuencia = (long)Motor.SecuenciaCodigo("NominaElectronica_TCL", "codNominaElectronica");

                            if (EnvioN2 == "Dataico" || EnvioN2 == "1")
                            {
                                // The method name is passed to DataicoPost and also stored in the
                                // result record, in both the success and the error path.
                                string Metodo = "Dataico_PayrollBatch";
                                try
                                {
                                    using (IntegracionServiciosPrc IntegracionServiciosPrc = new IntegracionServiciosPrc(Motor))
                                    {
                                        PayrollEntryCompletoV1 AuxListadoDataico = new PayrollEntryCompletoV1();
                                        AuxListadoDataico.dataico_info = ListadoDataico;
                                        // The client token from configuration entry 6386 travels
                                        // with the list of entries in one wrapper object.
                                        AuxListadoDataico.token_cliente = Motor.LeerConfiguracion(6386,"");
                                        // DataicoPost returns the response as object. Only its
                                        // ToString text is parsed below, so the fields read depend
                                        // on that text's shape.
                                        object oDataicoResponse = await IntegracionServiciosPrc.DataicoPost(Metodo, AuxListadoDataico);

                                        using (EvbeLio.CL.BD.NominaElectronicaBD oNominaElectronicaBD = new EvbeLio.CL.BD.NominaElectronicaBD(Motor))
                                        {
                                            var EmpleadosDataico = Newtonsoft.Json.JsonConvert.SerializeObject(ListadoDataico);
                                            var RespuestaInicialDataico = Newtonsoft.Json.JsonConvert.SerializeObject(oDataicoResponse);                                      

                                            // Flat text parsing of the response: braces and double
                                            // quotes are removed, then the text is split on commas
                                            // and each part on colons. Example:
                                            // {"batch-count":3,"job-id":"ab12"} becomes
                                            // batch-count:3 and job-id:ab12, giving batchCount 3
                                            // and jobId ab12. A value containing a comma or colon
                                            // is cut there, and a non-integer batch-count makes
                                            // int.Parse throw into the error path below.
                                            string[] aux = oDataicoResponse.ToString().Replace("{", "").Replace("}", "").Replace("\"", "").Split(',');
                                            string batchId = "";
                                            int batchCount = 0;

                                            foreach (var Data in aux)
                                            {
                                                string[] aux2 = Data.Split(':');

                                                if (Data.Contains("batch-count")) batchCount = int.Parse(aux2[1]);
                                                if (Data.Contains("job-id")) batchId = aux2[1];
                                            }

                                            PayrollBatchResponse dataicoBatch = new PayrollBatchResponse();

                                            dataicoBatch.batchCount = batchCount;
                                            dataicoBatch.jobId = batchId;
                            
                                            // The stored response is a JSON object with the send
                                            // time and the raw response, serialized as a string
                                            // nested inside it.
                                            var objeto = new Dictionary<string, object>
                                            {
                                                { "FechaHora", DateTime.Now },
                                                { "RespuestaInicial", RespuestaInicialDataico }
                                            };

                                            var strObjetoResponse = Newtonsoft.Json.JsonConvert.SerializeObject(objeto);

                                            // Upsert by request id. An existing electronic-payroll
                                            // row for the request is updated, otherwise one is
                                            // inserted, both with the job id, the method name and
                                            // the status Enviado.
                                            oNominaElectronicaBD.Seleccionar(Convert.ToInt64(strPeticion));
                                            if (oNominaElectronicaBD.dsNominaElectronica.Tables[0].Rows.Count > 0)
                                            {
                                                oNominaElectronicaBD.Actualizar(Secuencia, Convert.ToInt64(strPeticion), strObjetoResponse, "Dataico", dataicoBatch.jobId, Metodo, "Enviado");
                                            }
                                            else
                                            {
                                                oNominaElectronicaBD.Insertar(Secuencia, Convert.ToInt64(strPeticion), strObjetoResponse, "Dataico", dataicoBatch.jobId, Metodo, "Enviado");
                                            }
                                        }

                                        // The request is marked Terminado without a redirect. The
                                        // grid is refreshed after the branch by the search
                                        // handler.
                                        Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente.");
                                    }
                                }
                                catch (Exception Error)
                                {
                                    // Any failure in the send or in the response parsing lands
                                    // here. The error text is stored in the same upsert shape with
                                    // an empty job id and status Error, and the request state
                                    // becomes Error.
                                    String DescError = UtilHGPrc.EventoCatch(Motor, Error, "HG", "PeticionFltUC");
                                    using (EvbeLio.CL.BD.NominaElectronicaBD oNominaElectronicaBD = new EvbeLio.CL.BD.NominaElectronicaBD(Motor))
                                    {
                                        var EmpleadosDataico = Newtonsoft.Json.JsonConvert.SerializeObject(ListadoDataico);
                                        var objeto = new Dictionary<string, object>
                                        {
                                            { "FechaHora", DateTime.Now },
                                            { "RespuestaInicial", DescError }
                                        };

                                        var strObjetoResponse = Newtonsoft.Json.JsonConvert.SerializeObject(objeto);

                                        oNominaElectronicaBD.Seleccionar(Convert.ToInt64(strPeticion));
                                        if (oNominaElectronicaBD.dsNominaElectronica.Tables[0].Rows.Count > 0)
                                        {
                                            oNominaElectronicaBD.Actualizar(Secuencia, Convert.ToInt64(strPeticion), strObjetoResponse, "Dataico", "", Metodo, "Error");
                                        }
                                        else
                                        {
                                            oNominaElectronicaBD.Insertar(Secuencia, Convert.ToInt64(strPeticion), strObjetoResponse, "Dataico", "", Metodo, "Error");
                                        }
                                    }

                                    lblMensajes.Text = "Error al enviar el archivo, por favor verifique los errores en la tabla de información de nómina electrónica.";
                                    Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Error, "Error al enviar el archivo.");
                                    DescError = null;

                                }
                                Metodo = null;
                            }
                        }
                        else
                        {
                            // When the two flags are not both 1, the request's filter row and
                            // parameter XML are loaded. If a row exists, a process state named
                            // Integrador plus the request number is inserted with the code INTCT,
                            // and the request is marked Terminado.
                            Bd.CargarFiltro(Convert.ToInt64(strPeticion));
                            string ParamXML = Bd.ParamXML(Convert.ToInt64(strPeticion));
                            if (Bd.DataSourceFiltro.Rows.Count > 0)
                            {
                                using (EVROLIN.HG.BD.ProcesoEstadoBD ProcesoEstado = new EVROLIN.HG.BD.ProcesoEstadoBD(Motor))
                                {
                                    EVROLIN.HG.BD.PeticionDs.PeticionDataTable oPeticionDataTable = (EVROLIN.HG.BD.PeticionDs.PeticionDataTable)Bd.DataSourceFiltro;
                                    EVROLIN.HG.BD.PeticionDs.PeticionRow oPeticionRow = oPeticionDataTable[0];
                                    ProcesoEstado.Insertar("Integrador " + oPeticionRow.Peticion, "INTCT", ParamXML);
                                    EVROLIN.HG.BD.enumPeticionEstado Estado = EVROLIN.HG.BD.enumPeticionEstado.Terminado;
                                    // string.Format places its second argument first, so Progreso:
                                    // {1}% ({0}) with Enviado and 100 gives Progreso: 100%
                                    // (Enviado).
                                    Bd.CambiarEstado(Convert.ToInt64(strPeticion), Estado, string.Format("Progreso: {1}% ({0})", "Enviado", "100"));
                                    oPeticionDataTable = null; oPeticionRow = null;
                                }

                            }
                            ParamXML = null;
                        }

                        // Runs for both configuration paths, including after a failed send, so the
                        // grid shows the new state. It is called with a null EventArgs.
                        btnBuscar_Click(btnBuscar, null);

                        EnvioN2 = null;
                        EnvioN3 = null;
                    }
                    #endregion
                    #region IntegracionPGP
                    // First bank-report code of EnumBancoIxmetix. The raw stream is passed to
                    // ReporteAPGPPrc.Enviar with 10009, the request id as decimal and the physical
                    // Recursos/PGP folder. The returned text is appended to the Terminado message.
                    // A failure leaves the state unchanged and shows the error.
                    if (BancoIxmetix.Equals(IntegracionServiciosPrc.EnumBancoIxmetix.ReportBancolombia))
                    {
                        Motor.Auditoria.Pista("HG", BancoIxmetix.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia proceso envio " + " archivo");
                        ReporteAPGPPrc ReporteAPGPPrc = new ReporteAPGPPrc(Motor);
                        try
                        {
                            Motor.Auditoria.Pista("HG", "ReportBancolombia", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia envio del archivo al servicio FTP");
                            string RespuestaEnvio = ReporteAPGPPrc.Enviar(fs, 10009, Convert.ToDecimal(strPeticion), Server.MapPath("~/Recursos/PGP"));

                            Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente. " + RespuestaEnvio);
                            Motor.Auditoria.Pista("HG", "ReportBancolombia", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza envio del archivo al servicio FTP");
                            btnBuscar_Click(btnBuscar, null);
                        }

                        catch (Exception ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                            Motor.Auditoria.Pista("HG", "ReportBancolombia", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Error en el envio del archivo archivo al servicio FTP");
                        }
                    }
                    // The second bank-report code repeats the same sequence, passing 10010 instead
                    // of 10009.
                    if (BancoIxmetix.Equals(IntegracionServiciosPrc.EnumBancoIxmetix.ReportBBVA))
                    {
                        Motor.Auditoria.Pista("HG", BancoIxmetix.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia proceso envio " + " archivo");
                        ReporteAPGPPrc ReporteAPGPPrc = new ReporteAPGPPrc(Motor);
                        try
                        {
                            Motor.Auditoria.Pista("HG", "ReportBBVA", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia envio del archivo al servicio FTP");
                            string RespuestaEnvio = ReporteAPGPPrc.Enviar(fs, 10010, Convert.ToDecimal(strPeticion), Server.MapPath("~/Recursos/PGP"));

                            Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente. " + RespuestaEnvio);
                            Motor.Auditoria.Pista("HG", "ReportBBVA", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Finaliza envio del archivo al servicio FTP");
                            btnBuscar_Click(btnBuscar, null);
                        }

                        catch (Exception ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                            Motor.Auditoria.Pista("HG", "ReportBancolombia", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Error en el envio del archivo archivo al servicio FTP");
                        }
                    }
                    #endregion

                    #region Servicio E/S SAP B1  

                    // IntegracionSapB1 path. The integration object is initialised with the
                    // request's parameter XML and id, builds its body from the raw stream with
                    // 12121 and the physical Archivos folder, then sends the journal entry.
                    if (IntegracionServicios.Equals(IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionSapB1))
                    {
                        try
                        {
                            using (IntegracionSAPB1 oInteSAPB1 = new IntegracionSAPB1(Motor))
                            {
                                oInteSAPB1.Inicializar(Bd.ParamXML(Convert.ToInt64(strPeticion)), Convert.ToInt64(strPeticion));
                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia construcción del cuerpo JSON");
                                oInteSAPB1.Ejecutar(fs, 12121, Server.MapPath("~/Archivos"));
                                Motor.Auditoria.Pista("HG", IntegracionServicios.GetName(), "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia consumo Service Layer");
                                oInteSAPB1.SendJournalEntry();
                                // CompleteRequest makes ASP.NET skip the remaining pipeline events
                                // and go straight to EndRequest once this handler returns.
                                Context.ApplicationInstance.CompleteRequest();
                            }
                        }
                        catch (Exception ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                        }
                    }
                    #endregion

                    #region Servicio E/S TNS SOAP                 
                    // TNS path. Four extra files stored with the request under the formats PRESU,
                    // COMPC, EGREG and LBRAN are loaded into their own streams. They are processed
                    // in four roles: budget, expense, loans and accounting voucher.
                    if (IntegracionServicios.Equals(IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionTNS))
                    {
                        Motor.Auditoria.Pista("HG", "IntegracionTNS", "I", "Peticion=" + Convert.ToInt64(strPeticion) + ", Inicia proceso IntegracionTNS");

                        try
                        {
                            MemoryStream fsPresupuesto = new MemoryStream();
                            // Each LeerArchivoFormato call fills its stream and is followed by a
                            // rewind, so the reader starts at the first byte.
                            Bd.LeerArchivoFormato(fsPresupuesto, Convert.ToInt64(strPeticion), "PRESU");
                            fsPresupuesto.Position = 0;
                            StreamReader srPresupuesto = new StreamReader(fsPresupuesto);

                            MemoryStream fsComprobante = new MemoryStream();
                            Bd.LeerArchivoFormato(fsComprobante, Convert.ToInt64(strPeticion), "COMPC");
                            fsComprobante.Position = 0;
                            StreamReader srComprobante = new StreamReader(fsComprobante);

                            MemoryStream fsEgreso = new MemoryStream();
                            Bd.LeerArchivoFormato(fsEgreso, Convert.ToInt64(strPeticion), "EGREG");
                            fsEgreso.Position = 0;
                            StreamReader srEgreso = new StreamReader(fsEgreso);

                            MemoryStream fsLibranza = new MemoryStream();
                            Bd.LeerArchivoFormato(fsLibranza, Convert.ToInt64(strPeticion), "LBRAN");
                            fsLibranza.Position = 0;
                            StreamReader srLibranza = new StreamReader(fsLibranza);

                            // Only the first line of each file is read here, to check that it is
                            // not empty. The same header text is later handed to BuildPresuXml
                            // with every group from that file.
                            string encabezadoP = srPresupuesto.ReadLine();
                            string encabezadoC = srComprobante.ReadLine();
                            string encabezadoE = srEgreso.ReadLine();
                            string encabezadoL = srLibranza.ReadLine();

                            // An empty or missing header in any of the four files stops the
                            // request with a message. The request state is left as it was.
                            if (string.IsNullOrWhiteSpace(encabezadoP))
                            {
                                lblMensajes.Text = "El archivo de Presupuesto (PRESU) está vacío";
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + Convert.ToInt64(strPeticion) + ", Archivo Presupuesto vacío");
                                return;
                            }
                            if (string.IsNullOrWhiteSpace(encabezadoC))
                            {
                                lblMensajes.Text = "El archivo de Comprobante (COMPC) está vacío";
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + Convert.ToInt64(strPeticion) + ", Archivo Comprobante vacío");
                                return;
                            }
                            if (string.IsNullOrWhiteSpace(encabezadoE))
                            {
                                lblMensajes.Text = "El archivo de Egreso (EGREG) está vacío";
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + Convert.ToInt64(strPeticion) + ", Archivo Egreso vacío");
                                return;
                            }
                            if (string.IsNullOrWhiteSpace(encabezadoL))
                            {
                                lblMensajes.Text = "El archivo de Libranza (LIBRAN) está vacío";
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + Convert.ToInt64(strPeticion) + ", Archivo Libranza vacío");
                                return;
                            }

                            // A StreamReader keeps buffered data, so rewinding the stream alone
                            // would not restart it; each file gets a new reader at position 0. The
                            // old readers are left open, because disposing a StreamReader also
                            // closes the stream beneath it.
                            fsPresupuesto.Position = 0; srPresupuesto = new StreamReader(fsPresupuesto);
                            fsComprobante.Position = 0; srComprobante = new StreamReader(fsComprobante);
                            fsEgreso.Position = 0; srEgreso = new StreamReader(fsEgreso);
                            fsLibranza.Position = 0; srLibranza = new StreamReader(fsLibranza);

                            Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + Convert.ToInt64(strPeticion) + ", Archivos validados correctamente");

                            // Inicializar variables de estado
                            string IdDisponibilidad = string.Empty;
                            string IdRegistro = string.Empty;
                            string IdDefinitivo = string.Empty;
                            string IdEgreso = string.Empty;
                            string ObservacionesComprobante = string.Empty;
                            bool ErrorGeneral = false;

                            // Agrupar documentos de Presupuesto por DocumentoPPTO (columna 5, índice 4)
                            List<string> PresuLines = new List<string>();
                            // Reads to the end of the stream and, unlike the branches above, skips
                            // blank lines instead of stopping at them.
                            string linePresu = srPresupuesto.ReadLine(); // Saltar encabezado
                            while (!srPresupuesto.EndOfStream)
                            {
                                string l = srPresupuesto.ReadLine();
                                if (!string.IsNullOrWhiteSpace(l)) PresuLines.Add(l);
                            }

                            List<string> ComprobanteLines = new List<string>();
                            string lineComp = srComprobante.ReadLine(); // Saltar encabezado
                            while (!srComprobante.EndOfStream)
                            {
                                string l = srComprobante.ReadLine();
                                if (!string.IsNullOrWhiteSpace(l)) ComprobanteLines.Add(l);
                            }

                            List<string> EgresoLines = new List<string>();
                            string lineEgreso = srEgreso.ReadLine(); // Saltar encabezado
                            while (!srEgreso.EndOfStream)
                            {
                                string l = srEgreso.ReadLine();
                                if (!string.IsNullOrWhiteSpace(l)) EgresoLines.Add(l);
                            }

                            List<string> LibranzaLines = new List<string>();
                            string lineLibranza = srLibranza.ReadLine(); // Saltar encabezado
                            while (!srLibranza.EndOfStream)
                            {
                                string l = srLibranza.ReadLine();
                                if (!string.IsNullOrWhiteSpace(l)) LibranzaLines.Add(l);
                            }

                            // Agrupar documentos de Presupuesto
                            var grupos = PresuLines
                                .GroupBy(l => l.Split(';').Length > 4 ? l.Split(';')[4].Trim() : string.Empty)
                                .Where(g => !string.IsNullOrWhiteSpace(g.Key))
                                .ToList();

                            // Priorizar ID/I y ID/D, y luego A, P, PN, PS
                            var comprobanteMaster = ComprobanteLines.GroupBy(l =>
                            {
                                string[] parts = l.Split(';');
                                if (parts.Length <= 4) return string.Empty;
                                string idNt = parts[2].Trim();
                                return (idNt == "I" || idNt == "D") ? "ID" : idNt == "A" ? "A" : idNt == "P" ? "P" : idNt == "PN" ? "PN" : idNt == "PS" ? "PS" : string.Empty;
                            }).Where(g => !string.IsNullOrWhiteSpace(g.Key)).ToList();

                            // Agrupar documentos de Egreso
                            var egresoGiroMap = EgresoLines
                                .GroupBy(l => l.Split(';').Length > 6 ? l.Split(';')[6].Trim() : string.Empty)
                                .Where(g => !string.IsNullOrWhiteSpace(g.Key))
                                .ToDictionary(g => g.Key, g => g);

                            // Agrupar documentos de Libranzas
                            var libranzaGiroMap = LibranzaLines
                                .GroupBy(l => l.Split(';').Length > 6 ? l.Split(';')[6].Trim() : string.Empty)
                                .Where(g => !string.IsNullOrWhiteSpace(g.Key))
                                .ToList();

                            // Only the budget and expense group counts are logged. PRESU groups
                            // are keyed by column 4, while EGREG and LBRAN groups are keyed by
                            // column 6.
                            Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", string.Format("Peticion={0}, Grupos Presupuesto={1}, Egreso={2}", strPeticion, grupos.Count, egresoGiroMap.Count));

                            // Rol 1: Presupuesto (PRESU)
                            foreach (var grupo in grupos)
                            {
                                // For each budget document, three calls run in order:
                                // disponibilidad, registro and definitiva, each receiving the id
                                // returned by the previous step. BuildPresuXml is rebuilt from the
                                // same group and header for each step.
                                string DocumentoPPTO = grupo.Key;
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", PASO 1: Disponibilidad");
                                IdDisponibilidad = await ProcesarDisponibilidad(BuildPresuXml(grupo, encabezadoP), strPeticion, Bd);
                                // An empty id stops the whole request at once. Documents handled
                                // in earlier iterations stay sent, the state is not changed, and
                                // the label lists the ids obtained so far.
                                if (string.IsNullOrEmpty(IdDisponibilidad))
                                {
                                    lblMensajes.Text = "[" + DocumentoPPTO + "] Error al crear la Disponibilidad. Proceso detenido.";
                                    Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", Error en Disponibilidad");
                                    ErrorGeneral = true;
                                    return;
                                }
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", PASO 1 Completado: Disponibilidad=" + IdDisponibilidad);

                                IdRegistro = await ProcesarRegistroPresupuestal(BuildPresuXml(grupo, encabezadoP), strPeticion, Bd, IdDisponibilidad);
                                if (string.IsNullOrEmpty(IdRegistro))
                                {
                                    lblMensajes.Text = "[" + DocumentoPPTO + "] Disponibilidad (" + IdDisponibilidad + "), Error en Registro. Proceso detenido.";
                                    Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", Error en Registro");
                                    ErrorGeneral = true;
                                    return;
                                }
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", PASO 2 Completado: Registro=" + IdRegistro);

                                IdDefinitivo = await ProcesarDefinitiva(BuildPresuXml(grupo, encabezadoP), strPeticion, Bd, IdRegistro);
                                if (string.IsNullOrEmpty(IdDefinitivo))
                                {
                                    lblMensajes.Text = "[" + DocumentoPPTO + "] Disp (" + IdDisponibilidad + ") Reg (" + IdRegistro + "), Error en Definitiva. Proceso detenido.";
                                    Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", Error en Definitiva");
                                    ErrorGeneral = true;
                                    return;
                                }
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", PASO 3 Completado: Definitiva=" + IdDefinitivo);

                                // Rol 2: Egreso (EGREG)
                                if (egresoGiroMap.TryGetValue(DocumentoPPTO, out var egresoGroup))
                                {
                                    // An expense group whose column 6 equals the budget document
                                    // is sent with the definitive id and true. A document without
                                    // such a group skips this step.
                                    IdEgreso = await ProcesarEgresoGiro(BuildPresuXml(egresoGroup, encabezadoE), strPeticion, Bd, IdDefinitivo, true);
                                    if (string.IsNullOrEmpty(IdEgreso))
                                    {
                                        lblMensajes.Text = "[" + DocumentoPPTO + "] Disp:" + IdDisponibilidad + ", Reg:" + IdRegistro + ", Def:" + IdDefinitivo + " - Error en Egreso.";
                                        Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", Error en Egreso/Giro");
                                        ErrorGeneral = true;
                                        return;
                                    }
                                    Motor.Auditoria.Pista("HG", "IntegracionTNS", "I", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", PASO 4 Completado: Egreso=" + IdEgreso);
                                }
                                else
                                {
                                    Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + ", Sin Egreso en EGREG");
                                }

                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "I", "Peticion=" + strPeticion + ", Documento=" + DocumentoPPTO + " completado. Disp=" + IdDisponibilidad + ", Reg=" + IdRegistro + ", Def=" + IdDefinitivo + ", Egreso=" + IdEgreso);
                            }

                            // Rol 3: Libranzas (LIBRAN)
                            Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + Convert.ToInt64(strPeticion) + ", PASO 5: Iniciando Libranzas");
                            // Loan groups, keyed by column 6 of LBRAN, go through the same
                            // ProcesarEgresoGiro with an empty id and false, after all budget
                            // documents have finished.
                            foreach (var grupoLib in libranzaGiroMap)
                            {
                                string tipoLib = grupoLib.Key;
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Tipo=" + tipoLib + ", PASO 5: Libranzas");
                                IdEgreso = await ProcesarEgresoGiro(BuildPresuXml(grupoLib, encabezadoL), strPeticion, Bd, "", false);
                                if (string.IsNullOrEmpty(IdEgreso))
                                {
                                    Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + strPeticion + ", Documento=" + tipoLib + ", Error en Egreso/Giro Libranzas");
                                    ErrorGeneral = true;
                                    return;
                                }
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "I", "Peticion=" + strPeticion + ", Documento=" + tipoLib + ", PASO 5 Completado: Libranza=" + IdEgreso);
                            }

                            // Rol 4: Comprobante Master
                            Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + Convert.ToInt64(strPeticion) + ", PASO 6: Iniciando Comprobante Contable");
                            // Accounting vouchers run last. Integracion_TNS_Comprobantes returns
                            // observations: an empty result means success and any text stops the
                            // request, the reverse of the id checks above.
                            foreach (var grupoComp in comprobanteMaster)
                            {
                                string NumeroConsecutivo = grupoComp.Key;
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Tipo=" + NumeroConsecutivo + ", PASO 6: Comprobante");
                                ObservacionesComprobante = await Integracion_TNS_Comprobantes(BuildPresuXml(grupoComp, encabezadoC), strPeticion, Bd);
                                if (!string.IsNullOrEmpty(ObservacionesComprobante))
                                {
                                    lblMensajes.Text = "Presupuesto y Egresos completados, Error en Comprobante.";
                                    Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + Convert.ToInt64(strPeticion) + ", Error en Comprobante: " + ObservacionesComprobante);
                                    ErrorGeneral = true;
                                    return;
                                }
                                Motor.Auditoria.Pista("HG", "IntegracionTNS", "P", "Peticion=" + strPeticion + ", Tipo=" + NumeroConsecutivo + ", PASO 6 Completado.Observaciones: " + ObservacionesComprobante);
                            }

                            // Reached only after every group succeeded. The state becomes
                            // Terminado and the success message is passed to RedireccionDesdeCRUD.
                            if (!ErrorGeneral)
                            {
                                string msgSuccess = "Proceso TNS completado exitosamente. ";
                                Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, msgSuccess);
                                RedireccionDesdeCRUD(null, msgSuccess, "S");
                            }

                            // Disposing the readers also closes the streams beneath them.
                            fsPresupuesto.Dispose();
                            fsComprobante.Dispose();
                            fsEgreso.Dispose();
                            srPresupuesto.Dispose();
                            srComprobante.Dispose();
                            srEgreso.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // Unexpected exceptions in the TNS path are the only TNS failures that
                            // set the request state to Error, with the exception message appended.
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC - IntegracionTNS");
                            Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", "Peticion=" + Convert.ToInt64(strPeticion) + ", Error general: " + ex.Message);
                            Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Error, "Error en proceso TNS: " + ex.Message);
                        }
                    }
                    #endregion


                    #region Validación para integración CPRO

                    // CPRO check on the raw cell 7 text. A value of 10144 inserts an accounting
                    // interface process from cells 2, 7 and 4 and disables the button. If the
                    // insert throws, the button is re-enabled and no message is shown.
                    if (((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text == "10144")
                    {
                        string peti = ((DataGridItem)((Button)sender).Parent.Parent).Cells[2].Text;
                        string TipoProceso = ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text;
                        string tipoConsulta = ((DataGridItem)((Button)sender).Parent.Parent).Cells[4].Text;

                        Button btnEnviar = (Button)sender;
                        try
                        {
                            InsertarProcesoInterfazContable(peti, TipoProceso, tipoConsulta);
                            btnEnviar.Enabled = false;
                        }
                        catch (Exception)
                        {
                            btnEnviar.Enabled = true;
                        }
                    }
                    #endregion

                    #region Validación para integración Promotores de Aportes

                    // Cell 7 is parsed once more, into EnumIntegradoAportes. When it is
                    // RegistroDiario, the aportes process is inserted from cells 2, 7 and 4, its
                    // returned code goes into the Terminado message and the grid is refreshed.
                    // This check runs after every other branch for the same click.
                    if ((IntegracionServiciosPrc.EnumIntegradoAportes)Enum.Parse(typeof(IntegracionServiciosPrc.EnumIntegradoAportes), ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text) == IntegracionServiciosPrc.EnumIntegradoAportes.RegistroDiario)
                    {

                        string peti = ((DataGridItem)((Button)sender).Parent.Parent).Cells[2].Text;
                        string TipoProceso = ((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text;
                        string tipoConsulta = ((DataGridItem)((Button)sender).Parent.Parent).Cells[4].Text;

                        string CodProcesoIntegrado = InsertarIntegradoAportes(peti, TipoProceso, tipoConsulta);

                        Bd.CambiarEstado(Convert.ToInt64(strPeticion), EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Enviado Correctamente. CodProceso " + CodProcesoIntegrado);
                        btnBuscar_Click(btnBuscar, null);
                    }
                    #endregion

                }

            }
            catch (Exception ex)
            {
                // throw without an operand rethrows the caught exception with its original stack
                // trace.
                throw;
            }

        }
    }
}
