/*
 * Imports a delimited prepaid-health billing file one row per Procesar call, and keeps counters
 * and rows in fields between calls so that rows can be grouped by family number. Each row is
 * checked against a column-structure XML, cleaned, and added to ModeloLista through llenarModelo.
 * ValidarBeneficiarioInserta then closes a family when the family number changes or the configured
 * last line is reached. ValidaInformacion merges a family's duplicate rows, checks them against
 * the registered family and prices them with Porcentaje and CalcularValorPorcentaje, and only a
 * family with no messages is inserted through ColsanitasBD.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// One instance must receive the file's rows in order, because the family being built, the row
    /// counter and ModeloLista all live in fields and ModeloLista is never cleared here.
    /// </summary>
    public class ImportarColsanitasPrepagadaPrc : BasePrc, IArchivoImportacion
    {
        //variables a utillizar
        private Validar Herramientas;
        private ColsanitasBD BDColsanitas;
        private FamiliarBD BDfamiliar;
        private Colsanitas_MPP Modelo;
        /// <summary>
        /// Counts every row seen, skipped ones included; Procesar increments it before a row is
        /// built, so during processing it equals the current row's 1-based position.
        /// </summary>
        private decimal ContadoLineas = 0;
        /// <summary>
        /// Every row built so far, from all families; families are picked out of it by
        /// NUMEROFAMILIA when they are validated.
        /// </summary>
        private List<Colsanitas_MPP> ModeloLista = new List<Colsanitas_MPP>();
        /// <summary>
        /// Merged rows of the family being validated; ValidaInformacion replaces it and the insert
        /// loops read it.
        /// </summary>
        private List<Colsanitas_MPP> ModeloListaTemporal = new List<Colsanitas_MPP>();
        private Dictionary<string, string> dParentesco = new Dictionary<string, string>();
        /// <summary>
        /// Stays 0 until the first row whose parentesco contains titularHomo; only that zero check
        /// gates the first assignment of dNumeroFamiliaAnterior.
        /// </summary>
        private decimal dTitularGeneral = 0;
        /// <summary>
        /// Family number of the open family; 0 means tracking has not started and no family can be
        /// closed yet.
        /// </summary>
        private decimal dNumeroFamiliaAnterior = 0;
        /// <summary>
        /// Document of the titular of the family being closed, found in ModeloLista; 0 when that
        /// family has no titular row.
        /// </summary>
        private decimal titularanterior = 0;
        /// <summary>
        /// Accumulated validation messages for the current row; an empty value after validation is
        /// what allows an insert.
        /// </summary>
        private string sMensajev = string.Empty;
        /// <summary>
        /// Row position that triggers closing the last family, read once from LISTAVALOR_TH.
        /// </summary>
        private decimal UltimaLinea = 0;
        /// <summary>
        /// IVA percentage applied to the employer cost in ValidaInformacion.
        /// </summary>
        private decimal dPorcentajeIva = 0;
        /// <summary>
        /// Alias text for the titular relationship, matched by Contains against PARENTESCO and by
        /// case-insensitive equality in Porcentaje.
        /// </summary>
        private string titularHomo = string.Empty;
        /// <summary>
        /// Alias text for the child relationship; it is compared with an upper-cased PARENTESCO by
        /// ==, so it only matches if it is itself upper case.
        /// </summary>
        private string Hijohomo = string.Empty; 
        public ImportarColsanitasPrepagadaPrc(Motor MotorBD) : base(MotorBD)
        {
            BDColsanitas = new ColsanitasBD(MotorBD);
            Herramientas = new Validar();
            BDfamiliar = new FamiliarBD(Motor);
        }
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            string CamposFaltantes = "";
            int numRegTotalXML = 0;
            int queda = 0;
            sMensajev = string.Empty;
            // Both settings are read lazily: a zero field means not loaded, so a configured value
            // of 0 is read again on every call.
            if (UltimaLinea.Equals(0))
                UltimaLinea = Convert.ToDecimal(Motor.LeerEscalar("SELECT VALOR1 FROM LISTAVALOR_TH WHERE CODLISTAVALOR = 'ImportarColsanitasPrepagadaPrc'", "0"));
            if (dPorcentajeIva.Equals(0))
                dPorcentajeIva = Convert.ToDecimal(Motor.LeerConfiguracion((int)RecursoSistemaEnum.CostoBeneficioIva, "0"));
            // Leading rows are skipped by count: with the default 12, calls 1 to 13 see
            // ContadoLineas 0 to 12, fail the test and throw "Linea n se omite.", and call 14 is
            // the first processed.
            if (ContadoLineas > Convert.ToDecimal(Motor.LeerConfiguracion((int)RecursoSistemaEnum.CantiLineaColsanitasPrepagada, "12")))
            {
                ContadoLineas++;
                var param = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), ParamXML);
                // char.Parse needs Separador to be exactly one character, otherwise it throws
                // before any validation.
                var _lTemp = param.Registro.Split(char.Parse(param.Separador));
                object[] lTemp, lTemp2;
                lTemp = _lTemp;
                lTemp2 = new object[lTemp.Length];

                #region Validaciones
                ///Verificamos que la estructura este bien ubicada.
                numRegTotalXML = lTemp.GetUpperBound(0);
                // An upper bound of 0 means the split produced a single field, which is what
                // happens when the separator does not occur in the row.
                if (numRegTotalXML == 0) throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
                ///Verificamos de todas formas que la cantidad de los campo sea igual que la del archivo de estructura.
                var doc = new XmlDocument();

                doc.LoadXml(param.EstructuraXML);
                var estructuraNode = doc.GetElementsByTagName("Estructura")[0];
                var ColumnasEstructura = estructuraNode.SelectNodes("Columna");
                // The field count must match the Columna count exactly; llenarModelo then reads
                // positions 0 to 14, so the structure must define at least 15 columns.
                if (lTemp.Length != ColumnasEstructura.Count) throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", ColumnasEstructura.Count, lTemp.Length));
                // The aliases are fetched once per instance and reused for every later row.
                if (string.IsNullOrWhiteSpace(titularHomo))
                    titularHomo = BDfamiliar.AliasNumeroEntrada("PREPARENT", "21");
                if (string.IsNullOrWhiteSpace(Hijohomo))
                    Hijohomo = BDfamiliar.AliasNumeroEntrada("PREPARENT", "3");
                #endregion
                switch (param.Accion)
                {
                    case "I":
                        // Only an insert row with the Encabezado flag does any work; other
                        // actions, or "I" without the flag, return without a result or an
                        // exception.
                        if ((param.Opciones & (long)OpcionesProceso.Encabezado) == (long)OpcionesProceso.Encabezado)
                        {
                            queda = 0;

                            while (queda < lTemp.Length)
                            {
                                // Positions 11 to 14 are the money columns (cuota, descuento, IVA,
                                // total). Everything after the first comma is dropped, then the
                                // listed symbols are removed, so "$1.234.567,89" becomes
                                // "$1.234.567" and then "1234567".
                                if (queda == 11 || queda == 12 || queda == 13 || queda == 14)
                                {
                                    if (lTemp[queda].ToString().Contains(','))
                                    {
                                        string[] val = lTemp[queda].ToString().Split(',');
                                        lTemp[queda] = val[0];
                                    }
                                    lTemp[queda] = string.Join("", lTemp[queda].ToString().Split(new Char[] {  '@','.', ';', '\'', '$', ')', '(' }));
                                }

                                if (queda == 8)
                                    lTemp2[queda] = Herramientas.ValidarxEstrucXML2(param.EstructuraXML, queda, lTemp[queda].ToString(), "");
                                else
                                {
                                    lTemp2[queda] = Herramientas.ValidarxEstrucXML2(param.EstructuraXML, queda, lTemp[queda].ToString(), "");
                                }
                                queda++;
                            }
                            // Position 10 is converted to a date here, so a bad date fails the row
                            // before it is added; llenarModelo ends by throwing in every case, so
                            // a processed row always reports through an exception.
                            llenarModelo(lTemp2[0], lTemp2[1], lTemp2[2], lTemp2[3], lTemp2[4], lTemp2[5], lTemp2[6], lTemp2[7], lTemp2[8], lTemp2[9], Convert.ToDateTime(lTemp2[10]), lTemp2[11], lTemp2[12], lTemp2[13], lTemp2[14]);
                        }
                        break;
                    case "U":
                        break;
                    case "D":
                        break;
                    case "E":
                        break;
                }
            }
            else
            {
                ContadoLineas++;
                throw new ApplicationException(string.Format("Linea " + ContadoLineas.ToString() + " se omite."));
            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (BDColsanitas != null) BDColsanitas.Dispose();
            }
            BDColsanitas = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds one Colsanitas_MPP from the cleaned fields, appends it to ModeloLista and hands
        /// the row's document, relationship and family to ValidarBeneficiarioInserta.
        /// </summary>
        public void llenarModelo(object NumeroFamilia,
            object PeriodoInicial,
            object PeriodoFinal,
            object NumeroUsuario,
            object Apellidos,
            object Nombre,
            object TipoDocumento,
            object NumDocumento,
            object Parentesco,
            object Edad,
            DateTime FechaIngreso,
            object Cuota,
            object Descuento,
            object IVA,
            object TotalUsuario)
        {
            Modelo = new Colsanitas_MPP();
            // Optional numeric and text fields are set only when they parse or are non-blank, and
            // otherwise keep the model's defaults.
            if (EVROLIN.HG.Comun.Validar.EsNumero(NumeroFamilia.ToString())) Modelo.NUMEROFAMILIA = Convert.ToDecimal(NumeroFamilia.ToString());
            if (EVROLIN.HG.Comun.Validar.EsNumero(NumeroUsuario.ToString())) Modelo.NUMEROUSUARIO = Convert.ToDecimal(NumeroUsuario.ToString());
            if (!string.IsNullOrWhiteSpace(Apellidos.ToString())) Modelo.APELLIDOS = Apellidos.ToString();
            if (!string.IsNullOrWhiteSpace(Nombre.ToString())) Modelo.NOMBRE = Nombre.ToString();
            if (!string.IsNullOrWhiteSpace(TipoDocumento.ToString())) Modelo.TIPODOCUMENTO = TipoDocumento.ToString();
            if (EVROLIN.HG.Comun.Validar.EsNumero(NumDocumento.ToString())) Modelo.NUMDOCUMENTO = Convert.ToDecimal(NumDocumento.ToString());
            if (!string.IsNullOrWhiteSpace(Parentesco.ToString())) Modelo.PARENTESCO = Parentesco.ToString();
            if (EVROLIN.HG.Comun.Validar.EsNumero(Edad.ToString())) Modelo.EDAD = Convert.ToDecimal(Edad.ToString());  
            // Descuento defaults to 0 so that CUOTA - DESCUENTO has a value when the employer cost
            // is computed.
            if (EVROLIN.HG.Comun.Validar.EsNumero(Descuento.ToString())) Modelo.DESCUENTO = Convert.ToDecimal(Descuento.ToString());
            else Modelo.DESCUENTO = 0;
            if (EVROLIN.HG.Comun.Validar.EsNumero(IVA.ToString())) Modelo.IVA = Convert.ToDecimal(IVA.ToString());
            if (EVROLIN.HG.Comun.Validar.EsNumero(TotalUsuario.ToString())) Modelo.TOTALUSUARIO = Convert.ToDecimal(TotalUsuario.ToString());
            // Cuota and the three dates are converted without a check, so a bad value throws here
            // and the row is never added.
            Modelo.CUOTA = Convert.ToDecimal(Cuota.ToString());
            Modelo.FECHAINGRESO = Convert.ToDateTime(FechaIngreso.ToString());
            Modelo.PERIODOINICIAL = Convert.ToDateTime(PeriodoInicial.ToString());
            Modelo.PERIODOFINAL = Convert.ToDateTime(PeriodoFinal.ToString());
            // The row is added before the family check runs; it does not join the family being
            // closed because grouping filters by the old family number.
            ModeloLista.Add(Modelo);
            // NumDocumento and NumeroFamilia are converted from their raw values, so a non-numeric
            // one throws here even though the row is already in ModeloLista.
            ValidarBeneficiarioInserta(Convert.ToDecimal(NumDocumento), Convert.ToString(Parentesco), Convert.ToDecimal(NumeroFamilia));
        }
        /// <summary>
        /// Detects family boundaries, validates and inserts a finished family, and ends every call
        /// by throwing an ApplicationException whose message is the row's outcome.
        /// </summary>
        public void ValidarBeneficiarioInserta(decimal numerodocumento, string parentesco, decimal Numerofamilia)
        {
            // Tracking starts only at the first titular row; rows before it leave
            // dNumeroFamiliaAnterior at 0, so no family is closed on their account.
            if (dTitularGeneral.Equals(0) && parentesco.ToUpper().Contains(titularHomo))
            {
                dTitularGeneral = numerodocumento;
                dNumeroFamiliaAnterior = Numerofamilia;
            }
            // A change in family number closes the previous family; for rows in families 100, 100,
            // 100, 200, the first 200 row validates and inserts family 100.
            if (!dNumeroFamiliaAnterior.Equals(0) && dNumeroFamiliaAnterior != Numerofamilia)
            {
                // The closed family's titular is the first of its rows whose PARENTESCO contains
                // titularHomo; FirstOrDefault gives 0 when there is none.
                titularanterior = ModeloLista.Where(x => x.PARENTESCO.Contains(titularHomo) && x.NUMEROFAMILIA.Equals(dNumeroFamiliaAnterior)).Select(x => x.NUMDOCUMENTO).FirstOrDefault();
                // The argument is not used by this branch of ValidaInformacion, which reads
                // dNumeroFamiliaAnterior and titularanterior instead, so both must still refer to
                // the closed family at this point.
                ValidaInformacion(Numerofamilia);
                // The family is inserted only if it has merged rows and validation produced no
                // message; sMensajev is cleared at the start of Procesar, so every message here
                // comes from this family.
                if (ModeloListaTemporal.Count() > 0 && string.IsNullOrWhiteSpace(sMensajev))
                {
                    foreach (var item in ModeloListaTemporal)
                    {
                        // Each merged row is copied with NUMDOCUMENTOTITULAR set from the
                        // looked-up titular and with the costs that ValidaInformacion computed.
                        BDColsanitas.Insertar(new Colsanitas_MPP
                        {
                            APELLIDOS = item.APELLIDOS,
                            CUOTA = item.CUOTA,
                            DESCUENTO = item.DESCUENTO,
                            EDAD = item.EDAD,
                            FECHAINGRESO = item.FECHAINGRESO,
                            IVA = item.IVA,
                            NOMBRE = item.NOMBRE,
                            NUMDOCUMENTO = item.NUMDOCUMENTO,
                            NUMEROFAMILIA = item.NUMEROFAMILIA,
                            NUMEROUSUARIO = item.NUMEROUSUARIO,
                            PARENTESCO = item.PARENTESCO,
                            TIPODOCUMENTO = item.TIPODOCUMENTO,
                            TOTALUSUARIO = item.TOTALUSUARIO,
                            NUMDOCUMENTOTITULAR = titularanterior,
                            PERIODOINICIAL = item.PERIODOINICIAL,
                            PERIODOFINAL = item.PERIODOFINAL,
                            PORCBENEMPLEADO = item.PORCBENEMPLEADO,
                            COSTOBENEMPLEADO = item.COSTOBENEMPLEADO,
                            PORCBENPATRONO = item.PORCBENPATRONO,
                            COSTOBENPATRONO = item.COSTOBENPATRONO,
                            IVAPATRONO = item.IVAPATRONO,
                            COSTOBENTOTAL = item.COSTOBENTOTAL,

                        });
                    }
                    sMensajev = "Familia " + dNumeroFamiliaAnterior.ToString() + " importada correctamente.";
                }
                // The current row opens the new family; dTitularGeneral is updated only if that
                // row is a titular.
                if (parentesco.ToUpper().Contains(titularHomo))
                    dTitularGeneral = numerodocumento;
                dNumeroFamiliaAnterior = Numerofamilia;
            }
            // ContadoLineas was already incremented for this row, so with UltimaLinea 50 the final
            // close runs on the row counted as 49.
            if (ContadoLineas.Equals(UltimaLinea - 1))
            {
                // A family closed by this same row keeps its result, and the open family is
                // validated starting from an empty message.
                string sMensajeCierre = sMensajev;
                sMensajev = string.Empty;
                // By now, if this row changed family, dNumeroFamiliaAnterior has already been
                // moved to it, so the grouping in ValidaInformacion selects the current family.
                ValidaInformacion(Numerofamilia, true);
                // The last family's titular is looked up among its own rows, as for a closed
                // family.
                decimal titularUltimaFamilia = ModeloLista.Where(x => x.PARENTESCO.Contains(titularHomo) && x.NUMEROFAMILIA.Equals(Numerofamilia)).Select(x => x.NUMDOCUMENTO).FirstOrDefault();
                // Same rule as for a closed family: the insert happens only when the last family
                // has rows and no message.
                if (ModeloListaTemporal.Count() > 0 && string.IsNullOrWhiteSpace(sMensajev))
                {
                    foreach (var item in ModeloListaTemporal)
                    {
                        BDColsanitas.Insertar(new Colsanitas_MPP
                        {
                            APELLIDOS = item.APELLIDOS,
                            CUOTA = item.CUOTA,
                            DESCUENTO = item.DESCUENTO,
                            EDAD = item.EDAD,
                            FECHAINGRESO = item.FECHAINGRESO,
                            IVA = item.IVA,
                            NOMBRE = item.NOMBRE,
                            NUMDOCUMENTO = item.NUMDOCUMENTO,
                            NUMEROFAMILIA = item.NUMEROFAMILIA,
                            NUMEROUSUARIO = item.NUMEROUSUARIO,
                            PARENTESCO = item.PARENTESCO,
                            TIPODOCUMENTO = item.TIPODOCUMENTO,
                            TOTALUSUARIO = item.TOTALUSUARIO,
                            NUMDOCUMENTOTITULAR = titularUltimaFamilia,
                            PERIODOINICIAL = item.PERIODOINICIAL,
                            PERIODOFINAL = item.PERIODOFINAL,
                            PORCBENEMPLEADO = item.PORCBENEMPLEADO,
                            COSTOBENEMPLEADO = item.COSTOBENEMPLEADO,
                            PORCBENPATRONO = item.PORCBENPATRONO,
                            COSTOBENPATRONO = item.COSTOBENPATRONO,
                            IVAPATRONO = item.IVAPATRONO,
                            COSTOBENTOTAL = item.COSTOBENTOTAL,
                        });
                    }
                    sMensajev = "Familia " + Numerofamilia.ToString() + " importada correctamente.";
                }
                // Blank parts are dropped, so "Familia 5 importada correctamente." and "Familia 6
                // importada correctamente." become two lines, and a single non-blank message
                // stands alone.
                sMensajev = string.Join("\n", new[] { sMensajeCierre, sMensajev }.Where(m => !string.IsNullOrWhiteSpace(m)));
            }
            // Both branches throw, so even a row with nothing to report ends with an exception
            // whose message is empty.
            if (!string.IsNullOrWhiteSpace(sMensajev))
            {
                throw new ApplicationException(sMensajev);
            }
            else
                throw new ApplicationException(string.Empty);
        }
        /// <summary>
        /// Validates one family and appends any problems to sMensajev. The last-line branch finds
        /// its titular through numerofamiliaactual; the other branch uses titularanterior, and both
        /// select rows through dNumeroFamiliaAnterior.
        /// </summary>
        public void ValidaInformacion(decimal numerofamiliaactual = 0, bool ultimalinea = false)
        {
            List<string> _familiarmpp = new List<string>();
            List<string> _Familiar = new List<string>();
            List<string> _Resultado = new List<string>();
            decimal Titular;

            if (ultimalinea)
            {
                // Titular of the current family, or 0 when no row of that family contains
                // titularHomo.
                Titular = ModeloLista.Where(x => x.PARENTESCO.Contains(titularHomo) && x.NUMEROFAMILIA.Equals(numerofamiliaactual)).Select(x => x.NUMDOCUMENTO).FirstOrDefault();
                _familiarmpp = ModeloLista.Where(x => x.NUMEROFAMILIA == numerofamiliaactual).Select(x => x.NUMDOCUMENTO.ToString()).ToList();
                _Familiar = BDfamiliar.DocumentoFamiliar(Titular);
                // Documents registered for the titular but absent from the file, compared as
                // case-insensitive strings; registered {1, 2, 3} against file {1, 3} leaves {2}.
                _Resultado = _Familiar.Except(_familiarmpp, StringComparer.OrdinalIgnoreCase).ToList();
                // Rows that agree on every identity field are merged into one and their money
                // columns summed; two rows for the same person and period with CUOTA 100 and 50
                // become one row with CUOTA 150.
                ModeloListaTemporal = ModeloLista.Where(x => x.NUMEROFAMILIA == dNumeroFamiliaAnterior).GroupBy(m => new
                {
                    m.PERIODOINICIAL,
                    m.PERIODOFINAL,
                    m.NUMDOCUMENTOTITULAR,
                    m.NUMEROFAMILIA,
                    m.NUMEROUSUARIO,
                    m.APELLIDOS,
                    m.NOMBRE,
                    m.TIPODOCUMENTO,
                    m.NUMDOCUMENTO,
                    m.PARENTESCO,
                    m.EDAD,
                    m.FECHAINGRESO,
                }).Select(g => new Colsanitas_MPP()
                {
                    PERIODOINICIAL = g.Key.PERIODOINICIAL,
                    PERIODOFINAL = g.Key.PERIODOFINAL,
                    NUMDOCUMENTOTITULAR = g.Key.NUMDOCUMENTOTITULAR,
                    NUMEROFAMILIA = g.Key.NUMEROFAMILIA,
                    NUMEROUSUARIO = g.Key.NUMEROUSUARIO,
                    APELLIDOS = g.Key.APELLIDOS,
                    NOMBRE = g.Key.NOMBRE,
                    TIPODOCUMENTO = g.Key.TIPODOCUMENTO,
                    NUMDOCUMENTO = g.Key.NUMDOCUMENTO,
                    PARENTESCO = g.Key.PARENTESCO,
                    EDAD = g.Key.EDAD,
                    FECHAINGRESO = g.Key.FECHAINGRESO,
                    CUOTA = g.Sum(l => l.CUOTA),
                    DESCUENTO = g.Sum(l => l.DESCUENTO),
                    IVA = g.Sum(l => l.IVA),
                    TOTALUSUARIO = g.Sum(l => l.TOTALUSUARIO)

                }).ToList();

                // sMensajev accumulates across items, so once any item produces a message, later
                // items are left without computed costs.
                foreach (var item in ModeloListaTemporal)
                {
                    // A child must be registered as a relative of the titular; this check runs
                    // even when the titular is 0.
                    if (item.PARENTESCO.ToUpper() == Hijohomo)
                    {
                        if (BDfamiliar.ValidarParentesco(Titular, item.NUMDOCUMENTO).Equals(0))
                            sMensajev = sMensajev + " El beneficiario " + item.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + Titular.ToString() + ".\n";
                    }
                    else if (Titular != item.NUMDOCUMENTO)
                    {
                        // Other non-titular members are checked only when a titular was found.
                        if (!Titular.Equals(0) && BDfamiliar.ValidarParentesco(Titular, item.NUMDOCUMENTO).Equals(0))
                            sMensajev = sMensajev + " El beneficiario " + item.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + Titular.ToString() + ".\n";
                    }
                    if (BDColsanitas.ExisteBeneficiario(item.NUMDOCUMENTO))
                        sMensajev = sMensajev + " El beneficiario " + item.NUMDOCUMENTO.ToString() + " ya cuenta con información en el sistema.\n";

                    if (string.IsNullOrWhiteSpace(sMensajev))
                    {

                        // Example: TOTALUSUARIO 200000 at 30% gives an employee cost of 60000;
                        // CUOTA 200000 minus DESCUENTO 20000 at 70% gives an employer cost of
                        // 126000; IVA at 19% adds 23940, for a total of 209940.
                        item.PORCBENEMPLEADO = Porcentaje(item.NUMDOCUMENTO, true, false, item.PARENTESCO, Titular);
                        item.COSTOBENEMPLEADO = CalcularValorPorcentaje(item.TOTALUSUARIO, item.PORCBENEMPLEADO ?? 0);
                        item.PORCBENPATRONO = Porcentaje(item.NUMDOCUMENTO, false, true, item.PARENTESCO, Titular);
                        item.COSTOBENPATRONO = CalcularValorPorcentaje((item.CUOTA - item.DESCUENTO) ?? 0, item.PORCBENPATRONO ?? 0);
                        item.IVAPATRONO = CalcularValorPorcentaje(item.COSTOBENPATRONO ?? 0, dPorcentajeIva);
                        item.COSTOBENTOTAL = (item.COSTOBENEMPLEADO + item.COSTOBENPATRONO) + item.IVAPATRONO;

                    }
                }
                // These three family checks are exclusive: a count mismatch hides the
                // missing-document and inactive-employee messages, and the registered count is
                // compared with the number of merged persons, not with the raw rows.
                if (BDfamiliar.TotalFamilia(Titular, 0) != ModeloListaTemporal.Count())
                    sMensajev = sMensajev + " El Empleado " + Titular.ToString() + " No tiene la misma información registrada en el sistema.\n";
                else if (_Resultado.Count() > 0)
                {
                    foreach (string item in _Resultado)
                    {
                        sMensajev = sMensajev + " El documento " + item + " no esta registrado en el archivo.\n";
                    }
                }
                else if (!BDfamiliar.ValidarExistenciaEmpleados(Titular))
                    sMensajev = sMensajev + " El Empleado " + Titular.ToString() + " no esta Activo\n";
            }
            else
            {
                // Same merge as the last-line branch, taken from the family that has just closed.
                ModeloListaTemporal = ModeloLista.Where(x => x.NUMEROFAMILIA == dNumeroFamiliaAnterior).GroupBy(m => new
                {
                    m.PERIODOINICIAL,
                    m.PERIODOFINAL,
                    m.NUMDOCUMENTOTITULAR,
                    m.NUMEROFAMILIA,
                    m.NUMEROUSUARIO,
                    m.APELLIDOS,
                    m.NOMBRE,
                    m.TIPODOCUMENTO,
                    m.NUMDOCUMENTO,
                    m.PARENTESCO,
                    m.EDAD,
                    m.FECHAINGRESO,
        }).Select(g => new Colsanitas_MPP()
        {
            PERIODOINICIAL = g.Key.PERIODOINICIAL,
            PERIODOFINAL = g.Key.PERIODOFINAL,
            NUMDOCUMENTOTITULAR = g.Key.NUMDOCUMENTOTITULAR,
            NUMEROFAMILIA = g.Key.NUMEROFAMILIA,
            NUMEROUSUARIO = g.Key.NUMEROUSUARIO,
            APELLIDOS = g.Key.APELLIDOS,
            NOMBRE = g.Key.NOMBRE,
            TIPODOCUMENTO = g.Key.TIPODOCUMENTO,
            NUMDOCUMENTO = g.Key.NUMDOCUMENTO,
            PARENTESCO = g.Key.PARENTESCO,
            EDAD = g.Key.EDAD,
            FECHAINGRESO = g.Key.FECHAINGRESO,
            CUOTA = g.Sum(l => l.CUOTA),
            DESCUENTO = g.Sum(l => l.DESCUENTO),
            IVA = g.Sum(l => l.IVA),
            TOTALUSUARIO = g.Sum(l => l.TOTALUSUARIO)

        }).ToList();

                // The closed family's documents are compared with those registered for
                // titularanterior, to list members missing from the file.
                _familiarmpp = ModeloLista.Where(x => x.NUMEROFAMILIA == dNumeroFamiliaAnterior).Select(x => x.NUMDOCUMENTO.ToString()).ToList();
                _Familiar = BDfamiliar.DocumentoFamiliar(titularanterior);
                _Resultado = _Familiar.Except(_familiarmpp, StringComparer.OrdinalIgnoreCase).ToList();

                // The member checks and costing mirror the last-line branch, here measured against
                // titularanterior.
                foreach (var item in ModeloListaTemporal)
                {
                    if (item.PARENTESCO.ToUpper() == Hijohomo)
                    {
                        if (BDfamiliar.ValidarParentesco(titularanterior, item.NUMDOCUMENTO).Equals(0))
                            sMensajev = sMensajev + "El beneficiario " + item.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + titularanterior.ToString() + ".\n";
                    }
                    else if (titularanterior != item.NUMDOCUMENTO)
                    {
                        if (!titularanterior.Equals(0) && BDfamiliar.ValidarParentesco(titularanterior, item.NUMDOCUMENTO).Equals(0))
                            sMensajev = sMensajev + "El beneficiario " + item.NUMDOCUMENTO.ToString() + " no esta registrado como familiar del documento " + titularanterior.ToString() + ".\n";
                    }
                    if (BDColsanitas.ExisteBeneficiario(item.NUMDOCUMENTO))
                        sMensajev = sMensajev + "El beneficiario " + item.NUMDOCUMENTO.ToString() + " ya cuenta con información en el sistema.\n";

                    if (string.IsNullOrWhiteSpace(sMensajev))
                    {
                        item.PORCBENEMPLEADO = Porcentaje(item.NUMDOCUMENTO, true, false, item.PARENTESCO, titularanterior);
                        item.COSTOBENEMPLEADO = CalcularValorPorcentaje(item.TOTALUSUARIO, item.PORCBENEMPLEADO ?? 0);
                        item.PORCBENPATRONO = Porcentaje(item.NUMDOCUMENTO, false, true, item.PARENTESCO, titularanterior);
                        item.COSTOBENPATRONO = CalcularValorPorcentaje((item.CUOTA - item.DESCUENTO) ?? 0, item.PORCBENPATRONO ?? 0);
                        item.IVAPATRONO = CalcularValorPorcentaje(item.COSTOBENPATRONO ?? 0, dPorcentajeIva);
                        item.COSTOBENTOTAL = (item.COSTOBENEMPLEADO + item.COSTOBENPATRONO) + item.IVAPATRONO;

                    }
                }
                // Same exclusive order of family-level checks as in the last-line branch.
                if (BDfamiliar.TotalFamilia(titularanterior, 0) != ModeloListaTemporal.Count())
                    sMensajev = sMensajev + "El Empleado " + titularanterior.ToString() + " No tiene la misma información registrada en el sistema.\n";
                else if (_Resultado.Count() > 0)
                {
                    foreach (string item in _Resultado)
                    {
                        sMensajev = sMensajev + "El documento " + item + " no esta registrado en el archivo.\n";
                    }
                }
                else if (!BDfamiliar.ValidarExistenciaEmpleados(titularanterior))
                    sMensajev = sMensajev + "El Empleado " + titularanterior.ToString() + " no esta Activo.\n";

            }
        }
        /// <summary>
        /// Returns Valor × Porcentaje / 100, or 0 when either value is zero or negative; 150000 at
        /// 19 gives 28500.
        /// </summary>
        public decimal CalcularValorPorcentaje(decimal Valor, decimal Porcentaje)
        {
            decimal valor;
            valor = new decimal(0);
            if (Valor > 0 && Porcentaje > 0)
            {
                valor = ((Valor * Porcentaje) / 100);
                return valor;
            }
            else
                return valor;
        }
        /// <summary>
        /// Looks up a cost-sharing percentage from BENPORCPREG for the titular's cargo level. The
        /// employee flag uses selector 2 or 4 and the employer flag uses selector 3 or 5; the
        /// titular itself and any beneficiary flagged "S" get the lower selector, other
        /// beneficiaries the higher, and with neither flag the result is 0.
        /// </summary>
        public decimal Porcentaje(decimal NumDocumento, bool CostoBenEmpleado, bool CostoBenPatrono, string Parentesco, decimal NumDocTitular)
        {
            using (ClasesGeneralesPrc clasesGeProces = new ClasesGeneralesPrc(Motor))
            {
                // The level comes from the titular's current company cargo and is looked up on
                // every call, including calls that end up returning 0.
                decimal CodigNivel = clasesGeProces.ObtenerCargoNivel(BDfamiliar.ObtenerCodCargoEmpresaVicActual(NumDocTitular).ToString());

                // The titular is recognised by case-insensitive equality with titularHomo, which
                // is stricter than the Contains test used elsewhere in this class.
                if (CostoBenEmpleado)
                    if (string.Equals(titularHomo.ToUpper(), Parentesco.ToUpper(), StringComparison.OrdinalIgnoreCase) == false && BDfamiliar.BeneficioPrepagada(NumDocumento.ToString()).ToUpper().Equals("S"))
                        return Convert.ToDecimal(BDColsanitas.ValorPocentaje("BENPORCPREG", CodigNivel.ToString(), 2));
                    else if (string.Equals(titularHomo.ToUpper(), Parentesco.ToUpper(), StringComparison.OrdinalIgnoreCase) == false)
                        return Convert.ToDecimal(BDColsanitas.ValorPocentaje("BENPORCPREG", CodigNivel.ToString(), 4));
                    else
                        return Convert.ToDecimal(BDColsanitas.ValorPocentaje("BENPORCPREG", CodigNivel.ToString(), 2));
                else if (CostoBenPatrono)
                    if (string.Equals(titularHomo.ToUpper(), Parentesco.ToUpper(), StringComparison.OrdinalIgnoreCase) == false && BDfamiliar.BeneficioPrepagada(NumDocumento.ToString()).ToUpper().Equals("S"))
                        return Convert.ToDecimal(BDColsanitas.ValorPocentaje("BENPORCPREG", CodigNivel.ToString(), 3));
                    else if (string.Equals(titularHomo.ToUpper(), Parentesco.ToUpper(), StringComparison.OrdinalIgnoreCase) == false)
                        return Convert.ToDecimal(BDColsanitas.ValorPocentaje("BENPORCPREG", CodigNivel.ToString(), 5));
                    else
                        return Convert.ToDecimal(BDColsanitas.ValorPocentaje("BENPORCPREG", CodigNivel.ToString(), 3));

                else
                    return 0;
            }
        }
    }
}
