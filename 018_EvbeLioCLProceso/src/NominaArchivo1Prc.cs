/*
 * Imports one delimited line of a payroll file. Procesar deserializes an XML parameter block
 * holding the raw line, a one-character separator, the column structure XML and a batch action. It
 * splits the line, checks the field count against the structure's Columna nodes, converts each
 * field through Validar and runs the custom rules registered under MENNOMARC1. The line's ACCION
 * column then sends the values, without column 0, to Insertar or Actualizar, which check for an
 * existing record through NominaArchivo1BD before writing. The work runs inside a transaction
 * begun and committed on the shared Motor, and the two security flags keep their state across
 * calls on the same instance.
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
    /// Todo lo de las novedades de ingreso al sistema 
    /// </summary>
    public class NominaArchivo1Prc : BasePrc, IArchivoImportacion
    {
        #region atributos

        /// <summary>
        /// Data access for this file type, used for the existence check, the insert and the update.
        /// It is disposed and cleared in Dispose.
        /// </summary>
        private NominaArchivo1BD bdNominaArchivo1;
        private Validar validar;
        private ValidarArchivoPrc prcValidarArchivo;

        /// <summary>
        /// Both flags start true, and each is set to false after its first completed call. As a
        /// result, only the first insert and the first update made by this instance pass true to
        /// the data layer.
        /// </summary>
        private bool ValidarSeguridadInsertar { get; set; }
        private bool ValidarSeguridadActualizar { get; set; }

        #endregion atributos

        #region constructores

        #region NominaArchivoPrc

        public NominaArchivo1Prc(Motor motor)
            : base(motor)
        {
            bdNominaArchivo1 = new NominaArchivo1BD(motor);
            validar = new Validar();
            prcValidarArchivo = new ValidarArchivoPrc(motor);

            ValidarSeguridadInsertar = true;
            ValidarSeguridadActualizar = true;

          

        }
        #endregion NominaArchivoPrc

        #endregion constructores

        #region metodos publicos

        #region Procesar

        /// <summary>
        /// Handles one line per call. The work is done only when Param.Accion is "I"; any other
        /// batch action returns without reading the fields.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            int Index = 0,
                i = 0;

            // A line whose only content is the &#x0; reference is rejected outright, so an empty
            // row in the file is not imported.
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Linea vacia no se tiene en cuenta");

            // A trailing &#x0; at the end of a non-empty line is dropped before deserializing, so
            // it never reaches the last field.
            if (PamamXML.Contains("&#x0;</Registro>"))
                PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");

            ParamProcesar Param = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] sValoresCampos, oValorCampo;
            XmlDocument oXmlDocument;
            XmlNode oItem;
            XmlNodeList oItemList;


            // char.Parse throws unless Separador is exactly one character long.
            sValoresCampos = Param.Registro.Split(char.Parse(Param.Separador));
            oValorCampo = new object[sValoresCampos.Length];

            // An upper bound of 0 means the split produced a single field. For example, "a;b"
            // split on ',' yields one element, which signals a wrong separator or structure.
            Index = sValoresCampos.GetUpperBound(0);
            if (Index == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            oXmlDocument = new XmlDocument();
            oXmlDocument.LoadXml(Param.EstructuraXML);
            oItem = oXmlDocument.GetElementsByTagName("Estructura")[0];
            oItemList = oItem.SelectNodes("Columna");

            // The line must have exactly one field per Columna node, because field i is validated
            // against column definition i.
            if (sValoresCampos.Length != oItemList.Count)
                throw new ApplicationException(string.Format("Numero de campos requeridos: '{0}'. Numero de campos del registro: '{1}'", oItemList.Count, sValoresCampos.Length));

            // Mapeamos las columnas con sus valore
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

                    // CampoID holds the NUMERODOCUMENTO value only once that column has been
                    // reached. Columns before it are validated with an empty CampoID.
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

                    // Any failure in the custom rules is rethrown with the document number added,
                    // so the error message identifies the failing line.
                    try
                    {
                        //Validaciones Custom
                        prcValidarArchivo.ValidarReglas("MENNOMARC1", _columnas);
                    }
                    catch(Exception ex)
                    {
                        throw new ApplicationException(ex.Message + ". Numero de documento: " + CampoID);
                    }

                    // The converted value of column 1 must have exactly four characters; otherwise
                    // the line is rejected with that column's name.
                    if (!_columnas[1].Value.ToString().Length.Equals(4))
                        throw new ApplicationException("El valor no es válido. Columna: " + _columnas[1].Key + ". Numero de documento: " + CampoID);

                    //Obtenemos unicamente los valores y no los nombres de la columna que vienen en el mapeo
                    var _valoresCampo = _columnas.AsEnumerable().Where(p => p.Key > 0).Select(p => p.Value.Value).ToArray();

                    //Validaciones
                    if (CampoACCION.Equals("I")) //INSERTAR
                    {
                        // _valoresCampo drops mapping key 0, so positions shift by one: valores[0]
                        // in Insertar and Actualizar is column 1, valores[3] is column 4, and so
                        // on.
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
        /// Rejects a duplicate before inserting. A record counts as existing when the six values at
        /// positions 0, 1, 2, 3, 9 and 12 match, with all of them cast to decimal except position
        /// 1.
        /// </summary>
        public void Insertar(Object[] valores, bool validarSeguridad)
        {
            if (bdNominaArchivo1.ExisteRegistro((decimal)valores[0], valores[1].ToString(), 
                (decimal)valores[2], (decimal)valores[3],
                (decimal)valores[9], (decimal)valores[12]))
                throw new ApplicationException("Ya existe el registro. Numero de documento: " + valores[3].ToString());
            
            
            bdNominaArchivo1.Insertar(valores, validarSeguridad);
        }

        #endregion Insertar

        #region Actualizar

        /// <summary>
        /// The mirror of Insertar: the same six-value key must already exist, otherwise the update
        /// is refused with the document number at position 3.
        /// </summary>
        public void Actualizar(Object[] valores, bool validarSeguridad)
        {
            if (!bdNominaArchivo1.ExisteRegistro(
                (decimal)valores[0], 
                valores[1].ToString(), 
                (decimal)valores[2], 
                (decimal)valores[3],
                (decimal)valores[9], 
                (decimal)valores[12]))
            throw new ApplicationException("El registro que desea actualizar no existe. Numero de documento: " + valores[3].ToString());

            bdNominaArchivo1.Actualizar(valores, validarSeguridad);
        }
        #endregion Actualizar

        #region IDisposable Members

        /// <summary>
        /// Disposes the owned data and validation helpers only on an explicit dispose, but clears
        /// the references in both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdNominaArchivo1.Dispose();
                prcValidarArchivo.Dispose();
            }

            bdNominaArchivo1 = null;
            prcValidarArchivo = null;
            base.Dispose(disposing);
        }
        #endregion
        


        #endregion metodos publicos

    }
}
