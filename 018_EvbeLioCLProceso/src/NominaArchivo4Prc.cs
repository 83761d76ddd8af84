/*
 * Imports one delimited line of an employee transfer file. Procesar deserializes the XML
 * parameters, splits the raw line on its single-character separator and requires exactly one field
 * per Columna node of the structure XML. Each field is converted through Validar, and the line is
 * checked against the custom rules registered under MENNOMARC4. The line's own ACCION column
 * chooses Insertar or Actualizar, and both first query NominaArchivo4BD for an existing record
 * keyed by six of the values. The whole line is wrapped in a transaction on the shared Motor, and
 * the security flags persist across calls on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Todo lo del traslado del Empleado 
    /// </summary>
    internal class NominaArchivo4Prc : BasePrc, IArchivoImportacion
    {
        #region atributos

        /// <summary>
        /// Data access used for the existence check, insert and update of this file type. It is
        /// released in Dispose.
        /// </summary>
        private NominaArchivo4BD bdNominaArchivo4;
        private Validar validar;
        private ValidarArchivoPrc prcValidarArchivo;

        /// <summary>
        /// Each flag is true until its first completed call. After that, later inserts and updates
        /// on this instance pass false to the data layer.
        /// </summary>
        private bool ValidarSeguridadInsertar { get; set; }
        private bool ValidarSeguridadActualizar { get; set; }

        #endregion atributos

        #region constructores

        #region NominaArchivoPrc

        public NominaArchivo4Prc(Motor motor)
            : base(motor)
        {
            bdNominaArchivo4 = new NominaArchivo4BD(motor);
            validar = new Validar();
            prcValidarArchivo = new ValidarArchivoPrc(motor);

            ValidarSeguridadInsertar = true;
            ValidarSeguridadActualizar = true;

          

        }
        #endregion NominaArchivoPrc

        #endregion constructores


        #region Procesar

        /// <summary>
        /// Processes a single line. Only batch action "I" does any work; other values skip the
        /// whole body after parsing.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            int Index = 0,
                i = 0;

            // A line made only of the &#x0; reference is rejected as empty.
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Linea vacia no se tiene en cuenta");

            // A trailing &#x0; is removed so the last field is parsed without it.
            if (PamamXML.Contains("&#x0;</Registro>"))
                PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");

            ParamProcesar Param = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] sValoresCampos, oValorCampo;
            XmlDocument oXmlDocument;
            XmlNode oItem;
            XmlNodeList oItemList;


            // The separator must be a one-character string, or char.Parse throws.
            sValoresCampos = Param.Registro.Split(char.Parse(Param.Separador));
            oValorCampo = new object[sValoresCampos.Length];

            // An upper bound of 0 means just one field came out of the split, for example a line
            // with no separator in it.
            Index = sValoresCampos.GetUpperBound(0);
            if (Index == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            oXmlDocument = new XmlDocument();
            oXmlDocument.LoadXml(Param.EstructuraXML);
            oItem = oXmlDocument.GetElementsByTagName("Estructura")[0];
            oItemList = oItem.SelectNodes("Columna");

            // Field i is validated against Columna i, so the two counts must be equal.
            if (sValoresCampos.Length != oItemList.Count)
                throw new ApplicationException(string.Format("Numero de campos requeridos: '{0}'. Numero de campos del registro: '{1}'", oItemList.Count, sValoresCampos.Length));

            // Mapeamos las columnas con sus valor
            XmlNode oItemOPCION;
            string CampoACCION, CampoID;
            Dictionary<int, KeyValuePair<string, Object>> _columnas;

            switch (Param.Accion)
            {
                case "I":
                    Motor.BeginTransaction();

                    CampoACCION = string.Empty;
                    CampoID = string.Empty;
                    _columnas = new Dictionary<int, KeyValuePair<string, Object>>();

                    // CampoID is filled only after the NUMERODOCUMENTO column has been seen.
                    // Earlier columns receive an empty CampoID in the structure validation.
                    for (i = 0; i < sValoresCampos.Length; i++)
                    {
                        oItemOPCION = oItem.SelectNodes("Columna")[i];

                        if (oItemOPCION.Attributes["name"].InnerText.Equals("ACCION"))
                            CampoACCION = sValoresCampos[i].ToString();
                        else if (oItemOPCION.Attributes["name"].InnerText.Equals("NUMERODOCUMENTO"))
                            CampoID = sValoresCampos[i].ToString();

                        //Validamos la estructura
                        oValorCampo[i] = validar.ValidarxEstrucXML2(Param.EstructuraXML, i, sValoresCampos[i].ToString(), CampoID);

                        //Adicionamos a la estructura
                        _columnas.Add(i, new KeyValuePair<string, Object>(oItemOPCION.Attributes["name"].InnerText, oValorCampo[i]));
                    }

                    // Custom rule errors are rethrown with the document number appended.
                    try
                    {
                        //Validaciones Custom
                        prcValidarArchivo.ValidarReglas("MENNOMARC4", _columnas);
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException(ex.Message + ". Numero de documento: " + CampoID);
                    }
                    // Column 1 must convert to a four-character value.
                    if (!_columnas[1].Value.ToString().Length.Equals(4))
                        throw new ApplicationException("El valor no es válido. Columna: " + _columnas[1].Key + ". Numero de documento: " + CampoID);
                    
                    //Obtenemos unicamente los valores y no los nombres de la columna que vienen en el mapeo
                    var _valoresCampo = _columnas.AsEnumerable().Where(p => p.Key > 0).Select(p => p.Value.Value).ToArray();

                    //Validaciones
                    if (CampoACCION.Equals("I")) //INSERTAR
                    {
                        // The value array excludes mapping key 0, so valores[k] corresponds to
                        // column k+1.
                        Insertar(_valoresCampo, this.ValidarSeguridadInsertar);
                        this.ValidarSeguridadInsertar = false;
                    }
                    else if (CampoACCION.Equals("U")) //ACTUALIZAR
                    {
                        Actualizar(_valoresCampo, this.ValidarSeguridadActualizar);
                        this.ValidarSeguridadActualizar = false;
                    }

                    Motor.CommitTransaction();

                    break;
            }
        }

        #endregion Procesar

        #region Insertar

        /// <summary>
        /// A duplicate is detected by matching positions 0, 1, 2, 3, 8 and 9, with every position
        /// except 1 cast to decimal.
        /// </summary>
        public void Insertar(Object[] valores, bool validarSeguridad)
        {
            if (bdNominaArchivo4.ExisteRegistro((decimal)valores[0], valores[1].ToString(),
                (decimal)valores[2], (decimal)valores[3],
                (decimal)valores[8], (decimal)valores[9]))
                throw new ApplicationException("Ya existe el registro. Numero de documento: " + valores[3].ToString());
            bdNominaArchivo4.Insertar(valores, validarSeguridad);
        }

        #endregion Insertar

        #region Actualizar

        /// <summary>
        /// Requires the same six-value key to exist before updating, and reports position 3 as the
        /// document number when it does not.
        /// </summary>
        public void Actualizar(Object[] valores, bool validarSeguridad)
        {
            if (!bdNominaArchivo4.ExisteRegistro(
                (decimal)valores[0],
                valores[1].ToString(),
                (decimal)valores[2], 
                (decimal)valores[3],
                (decimal)valores[8], 
                (decimal)valores[9]))
            throw new ApplicationException("El registro que desea actualizar no existe. Numero de documento: " + valores[3].ToString());
            bdNominaArchivo4.Actualizar(valores, validarSeguridad);
        }
        #endregion Actualizar

        #region IDisposable Members

        /// <summary>
        /// Owned helpers are disposed only when disposing is true, but both references are cleared
        /// in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdNominaArchivo4.Dispose();
                prcValidarArchivo.Dispose();
            }
            bdNominaArchivo4 = null;
            prcValidarArchivo = null;
            base.Dispose(disposing);
        }
        #endregion
        
    }
}
