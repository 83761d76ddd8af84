/*
 * Imports a delimited file of prepaid-health billing rows, one line per call to Procesar. Each
 * accepted line becomes a Famisanar_MPP row kept in memory and grouped into families by the
 * titular's document. When the titular changes, or the configured last line is reached,
 * ValidaInformacion groups and sums that family's rows and checks them against the family and
 * billing records in the database. It also computes employee and employer cost shares, and if no
 * message was raised, ValidarBeneficiarioInserta writes each grouped row. ContadoLineas,
 * dTitularAnterior, ModeloLista and sMensajev persist across calls, so one instance must receive
 * the file's lines in order.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Linq;
using EvbeLio.PP.Proceso;
using EvbeLio.EO.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class ImportarFamisanarPrepagadaPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Static and instance helpers used to validate each raw column against the column
        /// structure XML.
        /// </summary>
        Validar Herramientas;
        /// <summary>
        /// Writes the grouped rows and reports whether a beneficiary already has data for a period;
        /// shares the Motor passed to the constructor.
        /// </summary>
        FamisanarBD BDFamisanar;
        /// <summary>
        /// Row most recently built by llenarModelo; replaced on every accepted line.
        /// </summary>
        Famisanar_MPP Modelo;
        /// <summary>
        /// Reads family, relationship, benefit and position data for a titular; used both for
        /// checks and for the cost percentages.
        /// </summary>
        FamiliarBD BDfamiliar;
        /// <summary>
        /// Every row accepted since this instance was created; it is filtered by titular each time
        /// a family is validated and is never cleared here.
        /// </summary>
        List<Famisanar_MPP> ModeloLista = new List<Famisanar_MPP>();
        /// <summary>
        /// Rows of the family under validation after grouping and summing; ValidaInformacion fills
        /// it and ValidarBeneficiarioInserta inserts from it.
        /// </summary>
        List<Famisanar_MPP> ModeloListaTemporal = new List<Famisanar_MPP>();
        Dictionary<string, string> dParentesco = new Dictionary<string, string>();

        /// <summary>
        /// Titular document of the family now being accumulated; 0 means no line has been accepted
        /// yet.
        /// </summary>
        decimal dTitularAnterior = 0;
        private Boolean Bandera = false;
        string[] ConfigColsanitas = null;
        /// <summary>
        /// Number of Procesar calls so far, including skipped header lines, incremented before the
        /// line is handled.
        /// </summary>
        private decimal ContadoLineas = 0;
        /// <summary>
        /// Expected line count read once from LISTAVALOR_TH; the last family is flushed when
        /// ContadoLineas equals this value minus one.
        /// </summary>
        private decimal UltimaLinea = 0;
        /// <summary>
        /// VAT percentage applied to the employer cost, read once from configuration 6408.
        /// </summary>
        private decimal dPorcentajeIva;
        /// <summary>
        /// Alias text searched for inside PARENTESCO; loaded lazily on the first processed line.
        /// </summary>
        private string Hijohomo = string.Empty;
        /// <summary>
        /// Messages accumulated for the current line; reset at the start of each Procesar call and
        /// used both as the error list and as the success text.
        /// </summary>
        private string sMensajev = string.Empty;
        private string titularHomo = string.Empty;

        /// <summary>
        /// Creates both data-access helpers on the same Motor as the base class, so their work runs
        /// through that one connection object.
        /// </summary>
        public ImportarFamisanarPrepagadaPrc(Motor MotorBD) : base(MotorBD)
        {
            BDFamisanar = new FamisanarBD(MotorBD);
            BDfamiliar = new FamiliarBD(MotorBD);
            Herramientas = new Validar();
        }

        /// <summary>
        /// Disposes the data-access helpers only on explicit disposal, but always drops the
        /// references before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.BDfamiliar.Dispose();
                this.BDFamisanar.Dispose();
            }
            BDfamiliar = null;
            BDFamisanar = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Handles one file line. Lines are skipped until ContadoLineas exceeds configuration 6402
        /// (default 9), so with the default the first ten calls throw "se omite" and the eleventh
        /// is the first processed. Only action "I" with option bit 1 reaches llenarModelo.
        /// </summary>
        public void Procesar(string ParamXML, Boolean FlagTransaccion)
        {
            string sValor = "";
            int iCont;
            int indice = 0;
            sMensajev = string.Empty;
            #region "pocesar archivo"
            // A stored 0 is indistinguishable from "not yet read", so a zero value is queried
            // again on every call; the same holds for the VAT rate below.
            if (this.UltimaLinea.Equals(0))
                this.UltimaLinea = Convert.ToDecimal(Motor.LeerEscalar("SELECT VALOR1 FROM LISTAVALOR_TH WHERE CODLISTAVALOR = 'ImportarFamisanarPrepagadaPrc'", "0"));
            if (this.dPorcentajeIva.Equals(0))
                this.dPorcentajeIva = Convert.ToDecimal(Motor.LeerConfiguracion(6408, "0"));
            // Compared before the increment: on the eleventh call ContadoLineas is 10, so 10 > 9
            // and the line is processed with the counter at 11.
            if (ContadoLineas > Convert.ToDecimal(Motor.LeerConfiguracion(6402, "9")))
            {
                this.ContadoLineas++;
                ParamProcesar gen;

                // The parameter XML carries the raw line, its single-character separator, the
                // column structure, the action and the option flags.
                gen = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), ParamXML);
                // char.Parse requires Separador to be exactly one character, otherwise it throws
                // FormatException.
                Object[] registroLeido = gen.Registro.Split(char.Parse(gen.Separador));
                Object[] registro;
                registro = new Object[registroLeido.Length];
                string[] nombreCompleto = null;
                string[] tipoafiliado = null;
                // An upper bound of 0 means the split produced one field, that is, the separator
                // never appeared in the line.
                iCont = registroLeido.GetUpperBound(0);
                if (iCont == 0)
                    throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(gen.EstructuraXML);
                // Only the first Estructura element is used; its Columna children define how many
                // fields a line must have.
                XmlNode nodo = doc.GetElementsByTagName("Estructura")[0];
                XmlNodeList lista = nodo.SelectNodes("Columna");

                // A line with more or fewer fields than Columna nodes is rejected before any value
                // is validated.
                if (registroLeido.Length != lista.Count)
                    throw new ApplicationException(String.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", lista.Count, registroLeido.Length));

                if (string.IsNullOrWhiteSpace(this.Hijohomo))
                    this.Hijohomo = this.BDfamiliar.AliasNumeroEntrada("PREPARENT", "3");
                switch (gen.Accion)
                {
                    case "I":// insertar
                        // Bit 1 of Opciones must be set; with it clear, an insert line is parsed
                        // but nothing is stored and no exception is thrown.
                        if (((gen.Opciones & 1) == 1))
                        {
                            // Builds registro, the validated copy of each column, in column order;
                            // columns 3 and 4 are handled as tokens instead.
                            for (indice = 0; indice < registroLeido.Length; indice++)
                            {
                                //validar y limpiar los caracteres especiales
                                if (indice.Equals(10) || indice.Equals(11) || indice.Equals(12) || indice.Equals(13) || indice.Equals(14)
                                    || indice.Equals(15) || indice.Equals(16) || indice.Equals(17) || indice.Equals(18))
                                    registroLeido[indice] = string.Join("", registroLeido[indice].ToString().Split(new char[] { '@', ',', '.', ';', '\'', '$' }));
                                // Column 3 holds the titular's document possibly followed by more
                                // words; only its first space-separated token is passed on as the
                                // titular number.
                                if (indice == 3)
                                {
                                    nombreCompleto = registroLeido[indice].ToString().Split(new char[] { ' ' });
                                    //Castigo si tiene letras en el primer elemento del documento
                                    if (Validar.EsNumero(nombreCompleto[0].ToString())) 
                                        registro[indice] = this.Herramientas.ValidarxEstrucXML2(gen.EstructuraXML, indice, registroLeido[indice].ToString());
                                }
                                else if (indice == 4)
                                {
                                    // Only the first token of column 4 is kept and passed on as
                                    // the beneficiary's document; registro[4] stays null.
                                    tipoafiliado = registroLeido[indice].ToString().Split(new char[] { ' ' });
                                }
                                else if (indice == 8)
                                {
                                    // A 9-character value is left-padded with one zero before
                                    // validation, so "123456789" is validated as "0123456789".
                                    if (registroLeido[indice].ToString().Length == 9)
                                        registro[indice] = this.Herramientas.ValidarxEstrucXML2(gen.EstructuraXML, indice, "0" + registroLeido[indice]);
                                    else
                                        registro[indice] = this.Herramientas.ValidarxEstrucXML2(gen.EstructuraXML, indice, registroLeido[indice].ToString());
                                }
                                else
                                {
                                    // ValidarxEstrucXML2 checks and converts the value using the
                                    // definition of column indice in the structure XML.
                                    registro[indice] = this.Herramientas.ValidarxEstrucXML2(gen.EstructuraXML, indice, registroLeido[indice].ToString());
                                }
                            }
                            // Maps columns to the model: 0 and 1 periods, 2 card number, 3 and 4
                            // titular and beneficiary documents, 5 name, 6 birth date, 7 age, 8
                            // relationship, 9 validity date, and 10 to 18 amounts. This call ends
                            // by throwing from ValidarBeneficiarioInserta.
                            llenarModelo(
                                Convert.ToDateTime(registro[0]),
                                Convert.ToDateTime(registro[1]),
                                registro[2],
                                nombreCompleto[0],
                                tipoafiliado[0],
                                registro[5],
                                Convert.ToDateTime(registro[6]),
                                registro[7],
                                registro[8],
                                Convert.ToDateTime(registro[9]),
                                registro[10],
                                registro[11],
                                registro[12],
                                registro[13],
                                registro[14],
                                registro[15],
                                registro[16],
                                registro[17],
                                registro[18]
                                );
                        }
                        break;
                    // Update, delete and "E" actions, like any other code, do nothing and return
                    // without an exception.
                    case "U": //Modificar
                        break;
                    case "D": //Eliminar
                        break;
                    case "E":
                        break;
                    default:
                        break;
                }
                #endregion "pocesar archivo"
            }
            else
            {
                // The counter still advances on skipped lines so the header count and the
                // last-line comparison stay aligned with the file.
                ContadoLineas++;
                throw new ApplicationException(String.Format("Linea " + ContadoLineas.ToString() + " se omite.", new Object[] { }));
            }
        }

        /// <summary>
        /// Copies only the values that pass validation into a new model, so a non-numeric or blank
        /// field leaves the property at its default. Four amounts are forced to 0 instead, because
        /// the cost formulas read them. The row is then added to ModeloLista and the family check
        /// runs.
        /// </summary>
        public void llenarModelo(
            DateTime PERIODOINICIAL,
            DateTime PERIODOFINAL,
            Object NUMCARNET,
            Object NUMDOCUMENTOTITULAR,
            Object NUMDOCUMENTO,
            Object NOMBREUSUARIO,
            DateTime FECHANACIMIENTO,
            Object EDAD,
            Object PARENTESCO,
            DateTime FECHAVIGENCIA,
            Object VALORCUOTA,
            Object VALORMODADIC,
            Object VALORDESCUENTOPOS,
            Object VALORDESCUENTOCAJA,
            Object VALORDESCUENTOSUBSIDIO,
            Object VALORDESCOMERCIALESPECIAL,
            Object VALORPAGARSINIVA,
            Object IVA,
            Object VALORTOTALFACTURADO
        )
        {
            using (FamiliarBD BDFamiliar = new FamiliarBD(Motor))
            {
                this.Modelo = new Famisanar_MPP();
                if (!String.IsNullOrWhiteSpace(NUMCARNET.ToString())) this.Modelo.NUMCARNET = NUMCARNET.ToString();
                if (Validar.EsNumero(NUMDOCUMENTOTITULAR.ToString())) this.Modelo.NUMDOCUMENTOTITULAR = Convert.ToDecimal(NUMDOCUMENTOTITULAR.ToString());
                if (Validar.EsNumero(NUMDOCUMENTO.ToString())) this.Modelo.NUMDOCUMENTO = Convert.ToDecimal(NUMDOCUMENTO.ToString());
                if (!String.IsNullOrWhiteSpace(NOMBREUSUARIO.ToString())) this.Modelo.NOMBREUSUARIO = NOMBREUSUARIO.ToString();
                // FECHANACIMIENTO is already a DateTime here, so this checks that its text form
                // parses back as a date.
                if (Validar.EsFecha(FECHANACIMIENTO.ToString())) this.Modelo.FECHANACIMIENTO = Convert.ToDateTime(FECHANACIMIENTO);
                if (Validar.EsNumero(EDAD.ToString())) this.Modelo.EDAD = Convert.ToDecimal(EDAD.ToString());
                if (!String.IsNullOrWhiteSpace(PARENTESCO.ToString())) this.Modelo.PARENTESCO = PARENTESCO.ToString();
                if (Validar.EsFecha(FECHAVIGENCIA.ToString())) this.Modelo.FECHAVIGENCIA = Convert.ToDateTime(FECHAVIGENCIA);
                if (Validar.EsNumero(VALORCUOTA.ToString())) this.Modelo.VALORCUOTA = Convert.ToDecimal(VALORCUOTA.ToString());
                if (Validar.EsNumero(VALORMODADIC.ToString())) this.Modelo.VALORMODADIC = Convert.ToDecimal(VALORMODADIC.ToString());
                if (Validar.EsNumero(VALORDESCUENTOPOS.ToString())) this.Modelo.VALORDESCUENTOPOS = Convert.ToDecimal(VALORDESCUENTOPOS.ToString());
                //Se asigna cero si no tiene valor para evitar conflictos en la formula de las columnas calculadas
                if (Validar.EsNumero(VALORDESCUENTOCAJA.ToString())) this.Modelo.VALORDESCUENTOCAJA = Convert.ToDecimal(VALORDESCUENTOCAJA.ToString());
                else this.Modelo.VALORDESCUENTOCAJA = 0;
                if (Validar.EsNumero(VALORDESCUENTOSUBSIDIO.ToString())) this.Modelo.VALORDESCUENTOSUBSIDIO = Convert.ToDecimal(VALORDESCUENTOSUBSIDIO.ToString());
                if (Validar.EsNumero(VALORDESCOMERCIALESPECIAL.ToString())) this.Modelo.VALORDESCOMERCIALESPECIAL = Convert.ToDecimal(VALORDESCOMERCIALESPECIAL.ToString());
                else this.Modelo.VALORDESCOMERCIALESPECIAL = 0;
                if (Validar.EsNumero(VALORPAGARSINIVA.ToString())) this.Modelo.VALORPAGARSINIVA = Convert.ToDecimal(VALORPAGARSINIVA.ToString());
                else this.Modelo.VALORPAGARSINIVA = 0;
                if (Validar.EsNumero(IVA.ToString())) this.Modelo.IVA = Convert.ToDecimal(IVA.ToString());
                if (Validar.EsNumero(VALORTOTALFACTURADO.ToString())) this.Modelo.VALORTOTALFACTURADO = Convert.ToDecimal(VALORTOTALFACTURADO.ToString());
                else this.Modelo.VALORTOTALFACTURADO = 0;
                // Periods are assigned without validation because they arrive already converted to
                // DateTime.
                this.Modelo.PERIODOINICIAL = PERIODOINICIAL;
                this.Modelo.PERIODOFINAL = PERIODOFINAL;
                // The row is stored before the family check so that ValidaInformacion sees it when
                // it filters ModeloLista by titular.
                this.ModeloLista.Add(this.Modelo);
                // The raw titular token is converted again here, so a non-numeric token throws
                // FormatException even though the model skipped it.
                ValidarBeneficiarioInserta(Convert.ToDecimal(NUMDOCUMENTOTITULAR), Convert.ToString(PARENTESCO));
            }
        }

        
        /// <summary>
        /// Detects the end of a family by a change of titular between consecutive lines, validates
        /// and inserts the finished family, and on the last line does the same for the current one.
        /// It never returns normally: it throws with the accumulated messages, or with an empty
        /// message when nothing was reported.
        /// </summary>
        public void ValidarBeneficiarioInserta(decimal numerodocumento, string parentesco)
        {
            // On the first accepted line the titular is recorded so the change test below does not
            // fire.
            if (this.dTitularAnterior.Equals(0))
            {
                dTitularAnterior = numerodocumento;
            }
            // A different titular means all rows of the previous family have arrived, assuming the
            // file is ordered by titular.
            if (this.dTitularAnterior != numerodocumento)
            {
                // Called without the flag, so it validates dTitularAnterior, which still holds the
                // previous titular at this point.
                ValidaInformacion(this.dTitularAnterior);
                // Insertion happens only when validation added no message, so a single problem in
                // the family blocks every row of that family.
                if (this.ModeloListaTemporal.Count() > 0 && string.IsNullOrWhiteSpace(sMensajev))
                {
                    foreach (var ModeloTemporal in this.ModeloListaTemporal)
                    {
                        // Inserts a fresh object carrying the summed amounts and the cost fields
                        // computed during validation.
                        this.BDFamisanar.Insertar(new Famisanar_MPP
                        {
                            EDAD = ModeloTemporal.EDAD,
                            FECHANACIMIENTO = ModeloTemporal.FECHANACIMIENTO,
                            FECHAVIGENCIA = ModeloTemporal.FECHAVIGENCIA,
                            IVA = ModeloTemporal.IVA,
                            NOMBREUSUARIO = ModeloTemporal.NOMBREUSUARIO,
                            NUMCARNET = ModeloTemporal.NUMCARNET,
                            NUMDOCUMENTO = ModeloTemporal.NUMDOCUMENTO,
                            NUMDOCUMENTOTITULAR = ModeloTemporal.NUMDOCUMENTOTITULAR,
                            PARENTESCO = ModeloTemporal.PARENTESCO,
                            VALORCUOTA = ModeloTemporal.VALORCUOTA,
                            VALORDESCOMERCIALESPECIAL = ModeloTemporal.VALORDESCOMERCIALESPECIAL,
                            VALORDESCUENTOCAJA = ModeloTemporal.VALORDESCUENTOCAJA,
                            VALORDESCUENTOPOS = ModeloTemporal.VALORDESCUENTOPOS,
                            VALORDESCUENTOSUBSIDIO = ModeloTemporal.VALORDESCUENTOSUBSIDIO,
                            VALORMODADIC = ModeloTemporal.VALORMODADIC,
                            VALORPAGARSINIVA = ModeloTemporal.VALORPAGARSINIVA,
                            VALORTOTALFACTURADO = ModeloTemporal.VALORTOTALFACTURADO,
                            PERIODOINICIAL = ModeloTemporal.PERIODOINICIAL,
                            PERIODOFINAL = ModeloTemporal.PERIODOFINAL,
                            PORCBENEMPLEADO = ModeloTemporal.PORCBENEMPLEADO,
                            COSTOBENEMPLEADO = ModeloTemporal.COSTOBENEMPLEADO,
                            PORCBENPATRONO = ModeloTemporal.PORCBENPATRONO,
                            COSTOBENPATRONO = ModeloTemporal.COSTOBENPATRONO,
                            IVAPATRONO = ModeloTemporal.IVAPATRONO,
                            COSTOBENTOTAL = ModeloTemporal.COSTOBENTOTAL
                        });

                        // The same success text is reassigned for each inserted row; it also makes
                        // sMensajev non-empty for the checks that follow in this call.
                        sMensajev = "Familia del empleado " + dTitularAnterior.ToString() + " importada correctamente.\n";
                    }
                }
                // Moved only after the previous family is flushed, so validation above still sees
                // the old titular.
                dTitularAnterior = numerodocumento;
            }
            // ContadoLineas was incremented in Procesar; with UltimaLinea 100 the last family is
            // flushed on the 99th call.
            if ((ContadoLineas).Equals(UltimaLinea - 1))
            {
                // The flag makes ValidaInformacion use numerodocumento, the current titular,
                // rather than dTitularAnterior.
                ValidaInformacion(numerodocumento, true);
                if (this.ModeloListaTemporal.Count() > 0 && string.IsNullOrWhiteSpace(sMensajev))
                {
                    foreach (var ModeloTemporal in ModeloListaTemporal)
                    {
                        this.BDFamisanar.Insertar(new Famisanar_MPP
                        {
                            EDAD = ModeloTemporal.EDAD,
                            FECHANACIMIENTO = ModeloTemporal.FECHANACIMIENTO,
                            FECHAVIGENCIA = ModeloTemporal.FECHAVIGENCIA,
                            IVA = ModeloTemporal.IVA,
                            NOMBREUSUARIO = ModeloTemporal.NOMBREUSUARIO,
                            NUMCARNET = ModeloTemporal.NUMCARNET,
                            NUMDOCUMENTO = ModeloTemporal.NUMDOCUMENTO,
                            NUMDOCUMENTOTITULAR = ModeloTemporal.NUMDOCUMENTOTITULAR,
                            PARENTESCO = ModeloTemporal.PARENTESCO,
                            VALORCUOTA = ModeloTemporal.VALORCUOTA,
                            VALORDESCOMERCIALESPECIAL = ModeloTemporal.VALORDESCOMERCIALESPECIAL,
                            VALORDESCUENTOCAJA = ModeloTemporal.VALORDESCUENTOCAJA,
                            VALORDESCUENTOPOS = ModeloTemporal.VALORDESCUENTOPOS,
                            VALORDESCUENTOSUBSIDIO = ModeloTemporal.VALORDESCUENTOSUBSIDIO,
                            VALORMODADIC = ModeloTemporal.VALORMODADIC,
                            VALORPAGARSINIVA = ModeloTemporal.VALORPAGARSINIVA,
                            VALORTOTALFACTURADO = ModeloTemporal.VALORTOTALFACTURADO,
                            PERIODOINICIAL = ModeloTemporal.PERIODOINICIAL,
                            PERIODOFINAL = ModeloTemporal.PERIODOFINAL,
                            PORCBENEMPLEADO = ModeloTemporal.PORCBENEMPLEADO,
                            COSTOBENEMPLEADO = ModeloTemporal.COSTOBENEMPLEADO,
                            PORCBENPATRONO = ModeloTemporal.PORCBENPATRONO,
                            COSTOBENPATRONO = ModeloTemporal.COSTOBENPATRONO,
                            IVAPATRONO = ModeloTemporal.IVAPATRONO,
                            COSTOBENTOTAL = ModeloTemporal.COSTOBENTOTAL
                        });

                        sMensajev = "Familia del empleado " + numerodocumento.ToString() + " importada correctamente.\n";
                    }
                }
            }
            // The outcome travels to the caller as the exception message.
            if (!string.IsNullOrWhiteSpace(sMensajev))
            {
                throw new ApplicationException(sMensajev);
            }
            else
            {
                // An empty message means the line was accepted and kept in memory with nothing yet
                // written or reported.
                throw new ApplicationException(string.Empty);
            }
        }

        /// <summary>
        /// CONSULTA LA INFROMACION DE LAS TABLAS PARA SABER SI HAY INFORMACION PÓR PROCESAR
        /// </summary>
        public void ValidaInformacion(decimal NumeroDocumento, Boolean ultimalinea = false)
        {
            // Both branches do the same work, differing only in the titular used: the argument
            // when ultimalinea is true, otherwise dTitularAnterior with NumeroDocumento ignored.
            // Messages are appended to sMensajev, and costs are computed for a row only while
            // sMensajev is still empty.
            List<string> lsDocFamiliarArchivo = new List<string>();
            List<string> lsDocFamiliarBD = new List<string>();
            List<string> Diferidos = new List<string>();
            // In this branch messages start with a leading space; the other branch omits it.
            if (ultimalinea)
            {
                // File-side documents for this titular, one entry per raw row and not grouped.
                lsDocFamiliarArchivo = this.ModeloLista.Where(x => x.NUMDOCUMENTOTITULAR == NumeroDocumento).Select(x => x.NUMDOCUMENTO.ToString()).ToList();
                // Database-side family documents for the same titular.
                lsDocFamiliarBD = BDfamiliar.DocumentoFamiliar(NumeroDocumento);
                // Documents registered in the database but absent from the file, compared as text
                // ignoring case.
                Diferidos = lsDocFamiliarBD.Except(lsDocFamiliarArchivo, StringComparer.OrdinalIgnoreCase).ToList();
                // Rows sharing all identity fields collapse into one with summed amounts, for
                // example two rows for one beneficiary with VALORCUOTA 100 and 50 become one row
                // with 150. Rows differing in FECHAVIGENCIA or period stay separate.
                this.ModeloListaTemporal = this.ModeloLista.Where(x => x.NUMDOCUMENTOTITULAR == NumeroDocumento).GroupBy(m => new { m.EDAD, m.FECHANACIMIENTO, m.FECHAVIGENCIA, m.NOMBREUSUARIO, m.NUMCARNET, m.NUMDOCUMENTO, m.NUMDOCUMENTOTITULAR, m.PARENTESCO, m.PERIODOINICIAL, m.PERIODOFINAL }).Select(g => new Famisanar_MPP()
                        {
                            EDAD = g.Key.EDAD,
                            FECHANACIMIENTO = g.Key.FECHANACIMIENTO,
                            FECHAVIGENCIA = g.Key.FECHAVIGENCIA,
                            IVA = g.Sum(l => l.IVA),
                            NOMBREUSUARIO = g.Key.NOMBREUSUARIO,
                            NUMCARNET = g.Key.NUMCARNET,
                            NUMDOCUMENTO = g.Key.NUMDOCUMENTO,
                            NUMDOCUMENTOTITULAR = g.Key.NUMDOCUMENTOTITULAR,
                            PARENTESCO = g.Key.PARENTESCO,
                            VALORCUOTA = g.Sum(l => l.VALORCUOTA),
                            VALORDESCOMERCIALESPECIAL = g.Sum(l => l.VALORDESCOMERCIALESPECIAL),
                            VALORDESCUENTOCAJA = g.Sum(l => l.VALORDESCUENTOCAJA),
                            VALORDESCUENTOPOS = g.Sum(l => l.VALORDESCUENTOPOS),
                            VALORDESCUENTOSUBSIDIO = g.Sum(l => l.VALORDESCUENTOSUBSIDIO),
                            VALORMODADIC = g.Sum(l => l.VALORMODADIC),
                            VALORPAGARSINIVA = g.Sum(l => l.VALORPAGARSINIVA),
                            VALORTOTALFACTURADO = g.Sum(l => l.VALORTOTALFACTURADO),
                            PERIODOINICIAL = g.Key.PERIODOINICIAL,
                            PERIODOFINAL = g.Key.PERIODOFINAL,
                        }).ToList();
                

                //Valida que los beneficiarios existan como familiar
                foreach (var ModeloTemporal in this.ModeloListaTemporal)
                {
                    // A relationship containing the alias is always checked against the family
                    // records, even when the document matches the titular.
                    if (ModeloTemporal.PARENTESCO.ToUpper().Contains(this.Hijohomo))
                    {
                        // ValidarParentesco returning 0 is treated as "no family link found".
                        if (BDfamiliar.ValidarParentesco(NumeroDocumento, ModeloTemporal.NUMDOCUMENTO).Equals(0))
                            sMensajev = sMensajev + " El beneficiario " + ModeloTemporal.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + NumeroDocumento.ToString() + ".\n";
                    }
                    else if (NumeroDocumento != ModeloTemporal.NUMDOCUMENTO)
                    {
                        // Other relationships are checked only for beneficiaries other than the
                        // titular, and never when the titular is 0.
                        if (!NumeroDocumento.Equals(0))
                            if (BDfamiliar.ValidarParentesco(NumeroDocumento, ModeloTemporal.NUMDOCUMENTO).Equals(0))
                                sMensajev = sMensajev + " El beneficiario " + ModeloTemporal.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + NumeroDocumento.ToString() + ".\n";
                    }
                    // A beneficiary that already has data for this titular and initial period is
                    // reported as already present.
                    if (BDFamisanar.ExisteBeneficiario(NumeroDocumento, ModeloTemporal.PERIODOINICIAL, ModeloTemporal.NUMDOCUMENTO))
                        sMensajev = sMensajev + " El beneficiario " + ModeloTemporal.NUMDOCUMENTO.ToString() + " ya cuenta con información en el sistema.\n";
                    // Any message already present, including one from an earlier beneficiary or
                    // the success text set earlier in this call, leaves this row's costs unset.
                    if (string.IsNullOrWhiteSpace(sMensajev))
                    {
                        // Employee share: with a 20 percent rate and VALORTOTALFACTURADO 200000,
                        // COSTOBENEMPLEADO is 40000.
                        ModeloTemporal.PORCBENEMPLEADO = Porcentaje(ModeloTemporal.NUMDOCUMENTO, true, false, NumeroDocumento);
                        ModeloTemporal.COSTOBENEMPLEADO = CalcularValorPorcentaje(ModeloTemporal.VALORTOTALFACTURADO, (decimal)ModeloTemporal.PORCBENEMPLEADO);
                        ModeloTemporal.PORCBENPATRONO = Porcentaje(ModeloTemporal.NUMDOCUMENTO, false, true, NumeroDocumento);
                        // Employer share is based on the amount before VAT: with 80 percent of
                        // 190000 it is 152000, and at a 5 percent VAT rate IVAPATRONO is 7600,
                        // giving COSTOBENTOTAL 40000 + 152000 + 7600 = 199600.
                        ModeloTemporal.COSTOBENPATRONO = CalcularValorPorcentaje((decimal)ModeloTemporal.VALORPAGARSINIVA, (decimal)ModeloTemporal.PORCBENPATRONO);
                        ModeloTemporal.IVAPATRONO = CalcularValorPorcentaje((decimal)ModeloTemporal.COSTOBENPATRONO, dPorcentajeIva);
                        ModeloTemporal.COSTOBENTOTAL = ModeloTemporal.COSTOBENEMPLEADO + ModeloTemporal.COSTOBENPATRONO + ModeloTemporal.IVAPATRONO;

                    }

                }

                //Validar que exista el documento de titular Y que no esten pagos diferidos del mismo
                if (this.BDfamiliar.TotalFamilia(NumeroDocumento) != this.ModeloListaTemporal.Count)
                    sMensajev = sMensajev + " El Empleado " + NumeroDocumento.ToString() + " No tiene la misma información registrada en el sistema.\n";
                else if (Diferidos.Count() > 0)
                {
                    // Reached only when the database family size equals the number of grouped
                    // rows; each database document missing from the file gets its own message, and
                    // the active-employee check runs only if none are missing.
                    foreach (var Diferido in Diferidos)
                    {
                        sMensajev = sMensajev + " El documento " + Diferido + " no esta registrado en el archivo.\n";
                    }
                }
                else if (!this.BDfamiliar.ValidarExistenciaEmpleados(NumeroDocumento))
                    sMensajev = sMensajev + " El Empleado " + NumeroDocumento.ToString() + " no esta Activo.\n";
            }
            else
            {
                // Same grouping as the last-line branch, applied to the previous titular's rows.
                ModeloListaTemporal = this.ModeloLista.Where(x => x.NUMDOCUMENTOTITULAR == this.dTitularAnterior).GroupBy(m => new { m.EDAD, m.FECHANACIMIENTO, m.FECHAVIGENCIA, m.NOMBREUSUARIO, m.NUMCARNET, m.NUMDOCUMENTO, m.NUMDOCUMENTOTITULAR, m.PARENTESCO, m.PERIODOINICIAL, m.PERIODOFINAL }).Select(g => new Famisanar_MPP()
                {
                    EDAD = g.Key.EDAD,
                    FECHANACIMIENTO = g.Key.FECHANACIMIENTO,
                    FECHAVIGENCIA = g.Key.FECHAVIGENCIA,
                    IVA = g.Sum(l => l.IVA),
                    NOMBREUSUARIO = g.Key.NOMBREUSUARIO,
                    NUMCARNET = g.Key.NUMCARNET,
                    NUMDOCUMENTO = g.Key.NUMDOCUMENTO,
                    NUMDOCUMENTOTITULAR = g.Key.NUMDOCUMENTOTITULAR,
                    PARENTESCO = g.Key.PARENTESCO,
                    VALORCUOTA = g.Sum(l => l.VALORCUOTA),
                    VALORDESCOMERCIALESPECIAL = g.Sum(l => l.VALORDESCOMERCIALESPECIAL),
                    VALORDESCUENTOCAJA = g.Sum(l => l.VALORDESCUENTOCAJA),
                    VALORDESCUENTOPOS = g.Sum(l => l.VALORDESCUENTOPOS),
                    VALORDESCUENTOSUBSIDIO = g.Sum(l => l.VALORDESCUENTOSUBSIDIO),
                    VALORMODADIC = g.Sum(l => l.VALORMODADIC),
                    VALORPAGARSINIVA = g.Sum(l => l.VALORPAGARSINIVA),
                    VALORTOTALFACTURADO = g.Sum(l => l.VALORTOTALFACTURADO),
                    PERIODOINICIAL = g.Key.PERIODOINICIAL,
                    PERIODOFINAL = g.Key.PERIODOFINAL
                }).ToList();

                // The comparison lists are built after grouping here, but from the ungrouped rows,
                // exactly as in the other branch.
                lsDocFamiliarArchivo = this.ModeloLista.Where(x => x.NUMDOCUMENTOTITULAR == this.dTitularAnterior).Select(x => x.NUMDOCUMENTO.ToString()).ToList();
                lsDocFamiliarBD = BDfamiliar.DocumentoFamiliar(this.dTitularAnterior);
                Diferidos = lsDocFamiliarBD.Except(lsDocFamiliarArchivo, StringComparer.OrdinalIgnoreCase).ToList();

                //Valida que los beneficiarios existan como familiar
                foreach (var ModeloTemporal in ModeloListaTemporal)
                {
                    // Same relationship checks as above, using the previous titular.
                    if (ModeloTemporal.PARENTESCO.ToUpper().Contains(this.Hijohomo))
                    {
                        if (BDfamiliar.ValidarParentesco(dTitularAnterior, ModeloTemporal.NUMDOCUMENTO).Equals(0))
                            sMensajev = sMensajev + "El beneficiario " + ModeloTemporal.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + this.dTitularAnterior.ToString() + ".\n";
                    }
                    else if (this.dTitularAnterior != ModeloTemporal.NUMDOCUMENTO)
                    {
                        if (!this.dTitularAnterior.Equals(0))
                            if (BDfamiliar.ValidarParentesco(this.dTitularAnterior, ModeloTemporal.NUMDOCUMENTO).Equals(0))
                                sMensajev = sMensajev + "El beneficiario " + ModeloTemporal.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + this.dTitularAnterior.ToString() + ".\n";
                    }
                    // Duplicate check per beneficiary and initial period for the previous titular.
                    if (BDFamisanar.ExisteBeneficiario(this.dTitularAnterior, ModeloTemporal.PERIODOINICIAL, ModeloTemporal.NUMDOCUMENTO))
                        sMensajev = sMensajev + "El beneficiario " + ModeloTemporal.NUMDOCUMENTO.ToString() + " ya cuenta con información en el sistema.\n";
                    // Costs are computed only while no message has been recorded in this call.
                    if (string.IsNullOrWhiteSpace(sMensajev))
                    {
                        // Cost chain identical to the last-line branch: employee percentage on the
                        // billed total, employer percentage on the pre-VAT amount, VAT on the
                        // employer cost, then the sum.
                        ModeloTemporal.PORCBENEMPLEADO = Porcentaje(ModeloTemporal.NUMDOCUMENTO, true, false, this.dTitularAnterior);
                        ModeloTemporal.COSTOBENEMPLEADO = CalcularValorPorcentaje(ModeloTemporal.VALORTOTALFACTURADO, (decimal)ModeloTemporal.PORCBENEMPLEADO);
                        ModeloTemporal.PORCBENPATRONO = Porcentaje(ModeloTemporal.NUMDOCUMENTO, false, true, this.dTitularAnterior);
                        ModeloTemporal.COSTOBENPATRONO = CalcularValorPorcentaje((decimal)ModeloTemporal.VALORPAGARSINIVA, (decimal)ModeloTemporal.PORCBENPATRONO);
                        ModeloTemporal.IVAPATRONO = CalcularValorPorcentaje((decimal)ModeloTemporal.COSTOBENPATRONO, dPorcentajeIva);
                        ModeloTemporal.COSTOBENTOTAL = ModeloTemporal.COSTOBENEMPLEADO + ModeloTemporal.COSTOBENPATRONO + ModeloTemporal.IVAPATRONO;

                    }
                }

                //Validar que exista el documento de titular Y que no esten pagos diferidos del mismo
                if (this.BDfamiliar.TotalFamilia(this.dTitularAnterior) != this.ModeloListaTemporal.Count)
                    sMensajev = sMensajev + "El Empleado " + this.dTitularAnterior.ToString() + " No tiene la misma información registrada en el sistema.\n";
                else if (Diferidos.Count() > 0)
                {
                    // As above, these messages are reached only when the family count matched, and
                    // the active check is skipped if any document is missing.
                    foreach (var Diferido in Diferidos)
                    {
                        sMensajev = sMensajev + "El documento " + Diferido + " no esta registrado en el archivo.\n";
                    }
                }
                else if (!this.BDfamiliar.ValidarExistenciaEmpleados(this.dTitularAnterior))
                    sMensajev = sMensajev + "El Empleado " + this.dTitularAnterior.ToString() + " no esta Activo.\n";
            }
        }

        /// <summary>
        /// Returns Valor times Porcentaje divided by 100, for example 250000 at 15 gives 37500; a
        /// zero or negative value or percentage yields 0.
        /// </summary>
        public decimal CalcularValorPorcentaje(decimal Valor, decimal Porcentaje)
        {
            decimal iTotal = 0;
            if (Valor > 0 && Porcentaje > 0)
            {
                iTotal = (Valor * Porcentaje) / 100;
                return iTotal;
            }
            return iTotal;
        }


        /// <summary>
        /// Looks up the cost percentage for one beneficiary from the BENPORCPREG table at the
        /// titular's current position level. The employee flag takes precedence, and with neither
        /// flag set the result is 0.
        /// </summary>
        public decimal Porcentaje(decimal NumDocumento, Boolean CostoBenEmpleado, Boolean CostoBenPatrono, decimal NumDocTitular)
        {
            using (ClasesGeneralesPrc ClasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The level comes from the titular's current position, so every member of a family
                // is priced at the same level.
                decimal iValCargoNivel = ClasesGeneralesPrc.ObtenerCargoNivel(BDfamiliar.ObtenerCodCargoEmpresaVicActual(NumDocTitular).ToString());
                if (CostoBenEmpleado)
                {
                    // The titular always gets selector 2, and another member gets it only when
                    // BeneficioPrepagada returns "S" in any case. Everyone else gets selector 4.
                    if ((NumDocTitular.CompareTo(NumDocumento) != 0 && BDfamiliar.BeneficioPrepagada(NumDocumento.ToString()).ToUpper().Equals("S")) || NumDocTitular.CompareTo(NumDocumento) == 0)
                        return Convert.ToDecimal(BDFamisanar.ValorPocentaje("BENPORCPREG", iValCargoNivel.ToString(), 2));
                    else
                        return Convert.ToDecimal(BDFamisanar.ValorPocentaje("BENPORCPREG", iValCargoNivel.ToString(), 4));
                }
                else if (CostoBenPatrono)
                {
                    // Same rule for the employer share, with selectors 3 and 5.
                    if ((NumDocTitular.CompareTo(NumDocumento) != 0 && BDfamiliar.BeneficioPrepagada(NumDocumento.ToString()).ToUpper().Equals("S")) || NumDocTitular.CompareTo(NumDocumento) == 0)
                        return Convert.ToDecimal(BDFamisanar.ValorPocentaje("BENPORCPREG", iValCargoNivel.ToString(), 3));
                    else
                        return Convert.ToDecimal(BDFamisanar.ValorPocentaje("BENPORCPREG", iValCargoNivel.ToString(), 5));
                }
                else
                    return 0;
            }
        }




    }
}
