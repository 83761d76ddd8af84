/*
 * Imports one delimited line of a file: the line arrives in an XML envelope with its separator,
 * action and column structure, is split into fields, and each field is validated against that
 * structure. The row then has to pass a named rule set and fixed per-position checks. Only action
 * "I" does any work. Inside it, the row's own ACCION field chooses insert or update; both are
 * guarded by an existence lookup on the first four values and run in one transaction that rolls
 * back on any failure. The instance remembers between calls whether the security check was already
 * requested for inserts and for updates.
 */
namespace EvbeLio.PP.Proceso
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Modelo;
	
    /// <summary>
    /// Clase Proceso: Anexo3AArchivo2Prc
    /// </summary>
    public class Anexo3AArchivo2Prc : BasePrc, IArchivoImportacion
    {
        private Anexo3AArchivo2BD bdAnexo3AArchivo2;
        private Validar validar;
        private ValidarArchivoPrc prcValidarArchivo;

        /// <summary>
        /// Both flags start true and are cleared after the first insert or update by this instance.
        /// Only that first call of each kind passes true as validarSeguridad; later lines handled
        /// by the same object pass false.
        /// </summary>
        private bool ValidarSeguridadInsertar { get; set; }
        private bool ValidarSeguridadActualizar { get; set; }

        /// <summary>
        /// Constructor de la clase Anexo3AArchivo2Prc
        /// </summary>
        /// /// <param name="motor">Motor de conexion a la base de datos</param>
        public Anexo3AArchivo2Prc(Motor motor) : base(motor)
        {
            this.bdAnexo3AArchivo2 = new Anexo3AArchivo2BD(motor);
            this.validar = new Validar();
            this.prcValidarArchivo = new ValidarArchivoPrc(motor);

            this.ValidarSeguridadInsertar = true;
            this.ValidarSeguridadActualizar = true;
        }

        /// <summary>
        /// Procesa los datos del archivo enviado randomizado
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            int indice = 0;
            int i = 0;

            // A record that holds only the XML reference &#x0; (the NUL character) is rejected. A
            // trailing &#x0; before the closing tag is stripped so that it does not become part of
            // the last field.
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Linea vacia no se tiene en cuenta");
            else if (PamamXML.Contains(@"&#x0;</Registro>"))
                PamamXML = PamamXML.Replace(@"&#x0;</Registro>", "</Registro>");

            ParamProcesar pp = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            // char.Parse requires Separador to be exactly one character and throws otherwise. For
            // example, Registro "5;ABC;7" with ";" gives three fields.
            object[] regCampos = pp.Registro.Split(char.Parse(pp.Separador));
            object[] valores = new object[regCampos.Length];

            // GetUpperBound(0) is Length - 1, so 0 means the split produced a single field, which
            // is taken as a wrong structure or separator. A line with three fields gives 2 and
            // passes.
            indice = regCampos.GetUpperBound(0);

            if (indice == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(pp.EstructuraXML);
            var estructura = xmlDoc.GetElementsByTagName("Estructura")[0];

            var nodoColumnas = estructura.SelectNodes("Columna");
            // Each field maps by position to the Columna node with the same index, so the two
            // counts must match exactly.
            if (regCampos.Length != nodoColumnas.Count)
                throw new ApplicationException(string.Format("Numero de campos requeridos: '{0}'. Numero de campos del registro: '{1}'", nodoColumnas.Count, regCampos.Length));

            switch (pp.Accion)
            {
                case "I":
                    {
                        // The transaction opens before field validation, so the catch below rolls
                        // back on validation failures as well as on database errors.
                        this.Motor.BeginTransaction();
                        try
                        {
                            string aplica = string.Empty;
                            string numDoc = string.Empty;
                            Dictionary<int, KeyValuePair<string, object>> valoresColumnas = new Dictionary<int, KeyValuePair<string, object>>();

                            for (i = 0; i < regCampos.Length; i++)
                            {
                                // The ACCION field is captured as the insert/update selector, and
                                // NUMERODOCUMENTO as the document number used in error messages.
                                var columna = estructura.SelectNodes("Columna")[i];
                                if (columna.Attributes["name"].InnerText.Equals("ACCION"))
                                    aplica = regCampos[i].ToString();
                                else if (columna.Attributes["name"].InnerText.Equals("NUMERODOCUMENTO"))
                                    numDoc = regCampos[i].ToString();

                                // numDoc is passed as it stands at this point, so columns before
                                // NUMERODOCUMENTO are validated with an empty document number.
                                valores[i] = this.validar.ValidarxEstrucXML2(pp.EstructuraXML, i, regCampos[i].ToString(), numDoc);
                                // Keys are column positions, which the rule set and the positional
                                // checks below rely on; the names are kept for error messages.
                                valoresColumnas.Add(i, new KeyValuePair<string, object>(columna.Attributes["name"].InnerText, valores[i]));
                            }

                            try
                            {
                                this.prcValidarArchivo.ValidarReglas("MENANE1ARC2", valoresColumnas);
                            }
                            catch (Exception ex)
                            {
                                // Any rule failure is rethrown as a single ApplicationException
                                // carrying the original message plus the document number.
                                throw new ApplicationException(ex.Message + ". Numero de documento: " + numDoc);
                            }

                            //Validar FORMATO EMAIL
                            if (valoresColumnas[14].Value != DBNull.Value)
                            {
                                // Position 14 is checked as an e-mail only when it is not DBNull.
                                // The checks after it require position 1 to render to exactly four
                                // characters (a DBNull renders empty and fails) and position 28 to
                                // pass the denomination lookup.
                                if (!Validar.EsEmail(valoresColumnas[14].Value.ToString()))
                                    throw new ApplicationException("El valor no es válido. Columna: " + valoresColumnas[14].Key + ". Numero de documento: " + numDoc);
                            }

                            // Verificar Codigo DANE
                            if (!valoresColumnas[1].Value.ToString().Length.Equals(4))
                                throw new ApplicationException("El valor no es válido. Columna: " + valoresColumnas[1].Key + ". Numero de documento: " + numDoc);

                            // Verificar Codigo Dane Empr Oficial
                            if (!valoresColumnas[26].Value.ToString().Equals("0"))
                            {
                                // A value of "0" at position 26 skips the lookup; any other value
                                // must be accepted by ValidarDane with dependency type 1.
                                if (!ValidarDane(1, valoresColumnas[26].Value.ToString()))
                                    throw new ApplicationException("El valor no es válido. Columna: " + valoresColumnas[26].Key + ". Numero de documento: " + numDoc);
                            }

                            // Verificar Codigo Denominacion
                            if (!ValidarCodigoDenominacion(valoresColumnas[28].Value.ToString()))
                                throw new ApplicationException("El valor no es válido. Columna: " + valoresColumnas[28].Key + ". Numero de documento: " + numDoc);


                            // Drops the entry at position 0 and keeps every other value. Insertar
                            // and Actualizar read the first four items of this array as the record
                            // key.
                            var dataArray = valoresColumnas
                                                .AsEnumerable()
                                                .Where(p => p.Key > 0)
                                                .Select(p => p.Value.Value)
                                                .ToArray();

                            // Each flag is cleared only after its call returns, so a failed first
                            // insert keeps requesting the security check on the next line. A row
                            // whose ACCION is neither "I" nor "U" writes nothing, yet the
                            // transaction is still committed.
                            if (aplica.Equals("I"))
                            {
                                this.Insertar(dataArray, this.ValidarSeguridadInsertar);
                                this.ValidarSeguridadInsertar = false;
                            }
                            else if (aplica.Equals("U"))
                            {
                                this.Actualizar(dataArray, this.ValidarSeguridadActualizar);
                                this.ValidarSeguridadActualizar = false;
                            }

                            this.Motor.CommitTransaction();
                        }
                        catch
                        {
                            // Rolls back everything done for this line and rethrows the original
                            // exception unchanged to the caller.
                            this.Motor.RollbackTransaction();
                            throw;
                        }
                        break;
                    }
                // Actions other than "I" return without reading or writing anything.
                default:
                    break;
            }
        }

        /// <summary>
        /// Refuses a duplicate. The first four values form the key: indexes 0, 2 and 3 must be
        /// boxed decimals and index 1 must convert to string, otherwise the cast throws. Index 3 is
        /// reported as the document number.
        /// </summary>
        public void Insertar(object[] valores, bool validarSeguridad)
        {
            if (this.bdAnexo3AArchivo2.ExisteRegistro((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]))
                throw new ApplicationException("Ya existe el registro. Numero de documento: " + valores[3].ToString());

            this.bdAnexo3AArchivo2.Insertar(valores, validarSeguridad);
        }

        /// <summary>
        /// Mirror of Insertar: the same four-value key must already exist before the update is
        /// sent.
        /// </summary>
        public void Actualizar(object[] valores, bool validarSeguridad)
        {
            if (!this.bdAnexo3AArchivo2.ExisteRegistro((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]))
                throw new ApplicationException("El registro que desea actualizar no existe. Numero de documento: " + valores[3].ToString());

            this.bdAnexo3AArchivo2.Actualizar(valores, validarSeguridad);
        }

        /// <summary>
        /// Delegates to the data layer; Procesar calls it with dependency type 1 for position 26.
        /// </summary>
        public bool ValidarDane(decimal dependenciaTipo, string codAlterno)
        {
            return this.bdAnexo3AArchivo2.ValidarDane(dependenciaTipo, codAlterno);
        }

        public bool ValidarCodigoDenominacion(string codCargo)
        {
            return this.bdAnexo3AArchivo2.ValidarCodigoDenominacion(codCargo);
        }

        /// <remarks>
        /// Redefinición del método Dispose de la clase Anexo3AArchivo2Prc
        /// </remarks>
        /// <param name="disposing">Indicativo de Dispose</param>
        protected override void Dispose(bool disposing)
        {
            // Owned helpers are disposed only on an explicit Dispose. The references are cleared
            // in both cases, and the base class runs last.
            if (disposing)
            {
                this.bdAnexo3AArchivo2.Dispose();
                this.prcValidarArchivo.Dispose();
            }

            this.bdAnexo3AArchivo2 = null;
            this.prcValidarArchivo = null;

            base.Dispose(disposing);
        }
    }
}
