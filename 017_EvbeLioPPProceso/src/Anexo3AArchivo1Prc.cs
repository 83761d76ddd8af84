/*
 * Imports one delimited record of annex 3A file 1. Procesar receives an XML envelope, deserializes
 * it into ParamProcesar, splits the record by its separator and checks the field count against the
 * Columna nodes of the structure XML. For action "I" it converts each field through Validar, runs
 * the rule set and fixed positional checks, then inserts or updates through Anexo3AArchivo1BD
 * inside one Motor transaction. The two security flags are instance state: only the first
 * successful insert and the first successful update made through an instance pass true to the data
 * layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Representa el proceso de importación del archivo 1 del anexo 3A
    /// </summary>
    public class Anexo3AArchivo1Prc : BasePrc, IArchivoImportacion
    {
        #region Atributos de la clase
        /// <summary>
        /// Data access for the annex table; it is created in the constructor, used by Insertar,
        /// Actualizar and ValidarDane, and released in Dispose.
        /// </summary>
        private Anexo3AArchivo1BD bdAnexo3AArchivo1;
        private Validar validar;
        /// <summary>
        /// Se utiliza para verificar si el usuario tiene permisos para realizar la operacion expecificada
        /// </summary>
        private bool ValidarSeguridadInsertar { get; set; }
        /// <summary>
        /// Se utiliza para verificar si el usuario tiene permisos para realizar la operacion expecificada
        /// </summary>
        private bool ValidarSeguridadActualizar { get; set; }
        /// <summary>
        /// Runs the named rule set against the column values built in Procesar; it is disposed
        /// together with bdAnexo3AArchivo1.
        /// </summary>
        private EVROLIN.HG.Proceso.ValidarArchivoPrc prcValidarArchivo;
        #endregion

        #region Constructores
        /// <summary>
        /// Both security flags start true, so the first write of each kind made through this
        /// instance runs with the security check.
        /// </summary>
        public Anexo3AArchivo1Prc(Motor motor)
            : base(motor)
        {
            bdAnexo3AArchivo1 = new Anexo3AArchivo1BD(motor);
            validar = new Validar();
            prcValidarArchivo = new ValidarArchivoPrc(motor);
            ValidarSeguridadInsertar = true;
            ValidarSeguridadActualizar = true;
        }
        #endregion

        #region Metodos de la clase

        /// <summary>
        /// Cargar los registros del archivo al sistema
        /// </summary>
        /// <param name="PamamXML">
        /// Estructura de datos a cargar
        /// </param>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            int i = 0;
            int j = 0;
            // A record made only of the NUL character reference is treated as a blank line and
            // rejected before deserializing.
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Linea vacia no se tiene en cuenta");

            // A NUL reference that trails a non-empty record is stripped, so it does not end up
            // inside the last field.
            if (PamamXML.Contains("&#x0;</Registro>"))
                PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");

            ParamProcesar oParamProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);

            // char.Parse requires Separador to be exactly one character; otherwise it throws
            // before any field is read.
            var values = oParamProcesar.Registro.Split(char.Parse(oParamProcesar.Separador));
            var objValores = new object[values.Length];
            // GetUpperBound(0) is Length - 1, so a value of 0 means the separator was not found
            // and the whole line came back as a single field.
            i = values.GetUpperBound(0);
            if (i == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al "
                    + "utilizado en el archivo");

            XmlDocument docXML = new XmlDocument();
            docXML.LoadXml(oParamProcesar.EstructuraXML);
            // Only the first Estructura element is used; its Columna children define the expected
            // fields, in order.
            XmlNode EstructuraXML = docXML.GetElementsByTagName("Estructura")[0];
            XmlNodeList Columnas = EstructuraXML.SelectNodes("Columna");

            // For example, a structure with 25 columns and a line split into 24 values fails here,
            // and the message reports both counts.
            if (values.Length != Columnas.Count)
                throw new ApplicationException(string.Format("Numero de campos requeridos: '{0}'. Numero de campos del registro: '{1}'",
                    Columnas.Count, values.Length));

            // Only action "I" is handled; any other value leaves the method without opening a
            // transaction or touching the database.
            switch (oParamProcesar.Accion)
            {
                case "I": //Insertar
                    Motor.BeginTransaction();
                    try
                    {
                        var accion = string.Empty;
                        var documento = string.Empty;
                        var parametros = new Dictionary<int, KeyValuePair<string, object>>();
                        // Columns are read in structure order, so documento stays empty for every
                        // field validated before the NUMERODOCUMENTO column is reached.
                        for (j = 0; j < values.Length; j++)
                        {
                            var columna = EstructuraXML.SelectNodes("Columna")[j];
                            if (columna.Attributes["name"].InnerText.Equals("ACCION"))
                                accion = values[j].ToString();
                            else if (columna.Attributes["name"].InnerText.Equals("NUMERODOCUMENTO"))
                                documento = values[j].ToString();
                            // ValidarxEstrucXML2 returns the converted value for column j, which
                            // is stored both in objValores and in parametros under the column
                            // index and name.
                            objValores[j] = validar.ValidarxEstrucXML2(oParamProcesar.EstructuraXML, j, values[j].ToString(), documento);
                            parametros.Add(j, new KeyValuePair<string, object>(columna.Attributes["name"].InnerText, objValores[j]));
                        }

                        try
                        {
                            // Rule failures are rethrown with the document number appended, so the
                            // rejected line can be located.
                            prcValidarArchivo.ValidarReglas("MENANE1ARC1", parametros);
                        }
                        catch (Exception exc)
                        {
                            throw new ApplicationException(exc.Message + ". Numero de documento: " + documento);
                        }

                        // The following checks address columns by fixed index and depend on the
                        // structure keeping these positions; column 1 must convert to a value
                        // whose text has exactly four characters.
                        if (!parametros[1].Value.ToString().Length.Equals(4))
                            throw new ApplicationException("El valor no es válido. Columna: " + parametros[1].Key + ". Numero de documento: " + documento);

                        // Column 14 is optional: a DBNull value skips the email format check.
                        if (parametros[14].Value != DBNull.Value)
                        {
                            if (!Validar.EsEmail(parametros[14].Value.ToString()))
                                throw new ApplicationException("El valor no es válido. Columna: " + parametros[14].Key + ". Numero de documento: " + documento);
                        }

                        // A value of 0 in columns 23 and 24 skips the DANE check; otherwise column
                        // 23 is checked as dependency type 1 and column 24 as type 4.
                        if (!parametros[23].Value.ToString().Equals("0"))
                        {
                            if (!ValidarDane(1, parametros[23].Value.ToString()))
                                throw new ApplicationException("El código DANE del establecimiento educativo no es válido. Columna: " + parametros[23].Key + ". Numero de documento: " + documento);
                        }

                        if (!parametros[24].Value.ToString().Equals("0"))
                        {
                            if (!ValidarDane(4, parametros[24].Value.ToString()))
                                throw new ApplicationException("El código DANE de la sede no es válido. Columna: " + parametros[24].Key + ". Numero de documento: " + documento);
                        }

                        // Column 0 is left out, so datos[0] holds column 1, and the positions used
                        // in Insertar and Actualizar are shifted by one relative to parametros.
                        var datos = parametros.AsEnumerable().Where(p => p.Key > 0).Select(p => p.Value.Value).ToArray();

                        if (accion.Equals("I"))
                        {
                            Insertar(datos, ValidarSeguridadInsertar);
                            // The flag is cleared only after Insertar returns, so a failed insert
                            // keeps the security check for the next record.
                            ValidarSeguridadInsertar = false;
                        }
                        else if (accion.Equals("U"))
                        {
                            Actualizar(datos, ValidarSeguridadActualizar);
                            ValidarSeguridadActualizar = false;
                        }
                        Motor.CommitTransaction();
                    }
                    catch
                    {
                        // Any failure, including validation errors, rolls back the transaction and
                        // rethrows the original exception.
                        Motor.RollbackTransaction();
                        throw;
                    }
                    break;
            }
        }

        /// <summary>
        /// Insertar en la base de datos
        /// </summary>
        public void Insertar(object[] valores, bool validarSeguridad)
        {
            // The key is made of the first four values; the casts require values 0, 2 and 3 to be
            // boxed decimals, otherwise an InvalidCastException is thrown.
            if (bdAnexo3AArchivo1.ExisteRegistro((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]))
                throw new ApplicationException("Ya existe el registro. Numero de documento: " + valores[3].ToString());

            bdAnexo3AArchivo1.Insertar(valores, validarSeguridad);
        }

        public void Actualizar(object[] valores, bool validarSeguridad)
        {
            // An update requires the same four-value key to exist, which is the mirror of the
            // check in Insertar.
            if (!bdAnexo3AArchivo1.ExisteRegistro((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]))
                throw new ApplicationException("El registro que desea actualizar no existe. Numero de documento: " + valores[3].ToString());

            bdAnexo3AArchivo1.Actualizar(valores, validarSeguridad);
        }

        /// <summary>
        /// Delegates to the data layer; Procesar passes 1 for the school code and 4 for the campus
        /// code.
        /// </summary>
        public bool ValidarDane(decimal dependenciaTipo, string codAlterno)
        {
            return bdAnexo3AArchivo1.ValidarDane(dependenciaTipo, codAlterno);
        }
        #endregion "Fin de los metodos de la clase"

        #region Destructor de la Clase
        /// <summary>
        /// Managed members are disposed only when disposing is true, but the references are cleared
        /// in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdAnexo3AArchivo1.Dispose();
                prcValidarArchivo.Dispose();
            }
            bdAnexo3AArchivo1 = null;
            prcValidarArchivo = null;
            base.Dispose(disposing);
        }
        #endregion
    }
}
