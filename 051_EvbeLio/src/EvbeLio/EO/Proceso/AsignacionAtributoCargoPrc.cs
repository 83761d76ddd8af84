/*
 * Imports one delimited record that assigns an attribute to a job position, checking each field
 * against the database before inserting it. Procesar deserializes the XML parameter into a record,
 * a separator, an action and a column structure. It splits the record and checks the field count
 * against the structure. For action "I" it validates ten positional fields, rejects duplicates,
 * draws a sequence number and inserts the row inside a transaction opened on the shared Motor.
 * Date fields go through ConvertirFecha, and Dispose releases the three database helpers built in
 * the constructor.
 */
#region
using System;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
#endregion


namespace EvbeLio.EO.Proceso
{
    /// <summary>
    ///     Clase para importar Atributos por Cargo
    /// </summary>
    public class AsignacionAtributoCargoPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// The validator and the three database helpers are created once per instance in the
        /// constructor, and the three helpers are released in Dispose.
        /// </summary>
        private Validar validar;
        private AtributoCargoBD bdAtributoCargo;
        private AtributoBD bdAtributo;
        private ManualCargoBD bdManualCargo;

        /// <summary>
        /// Every helper is built on the same motor passed to the base class, which is the Motor
        /// that Procesar uses for BeginTransaction and CommitTransaction.
        /// </summary>
        public AsignacionAtributoCargoPrc(Motor motor) : base(motor)
        {
            validar = new Validar();
            bdAtributoCargo = new AtributoCargoBD(motor);
            bdAtributo = new AtributoBD(motor);
            bdManualCargo = new ManualCargoBD(motor); 
        }

        /// <summary>
        /// Handles a single record per call, and any failed check ends the call with an exception
        /// whose message names the rejected field.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            #region Variables

            var LongitudRegistro = 0;
            var i = 0;
            decimal Secuencia = 1;
            var Dato = "";
            object[] ListaImportar;
            decimal CodCargo;
            object FechaIni, FechaFinal, NroActoAdmin, DesActoAdmin, FecActoAdmin, CodActoAdmin;
            decimal CodManual = 0;
            decimal CodAtributo = 0;
            decimal Peso = 0;

            #endregion

            //Controlar fin de archivo
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Línea vacía no se tiene en cuenta");
            // A record that holds only the &#x0; character reference is rejected just above. Here
            // a trailing one is removed, because XML 1.0 does not allow a reference to character
            // zero and deserialization would otherwise fail.
            if (PamamXML.Contains("&#x0;</Registro>"))
                PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");


            // ParamProcesar supplies the raw record, its separator, the action code and the column
            // structure XML; char.Parse throws unless Separador is exactly one character.
            var oParam = (ParamProcesar) Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            var ListaImportar2 = oParam.Registro.Split(char.Parse(oParam.Separador));
            ListaImportar = new object[ListaImportar2.Length];

            // GetUpperBound(0) is the length minus one, so zero means the split produced a single
            // field, as when the separator never occurs; "a;b" split on ';' gives 1 and passes.
            LongitudRegistro = ListaImportar2.GetUpperBound(0);
            if (LongitudRegistro == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            var Doc = new XmlDocument();
            Doc.LoadXml(oParam.EstructuraXML);
            var Nodo = Doc.GetElementsByTagName("Estructura")[0];
            var columns = Nodo.SelectNodes("Columna");

            // The record must have exactly as many fields as there are Columna nodes under the
            // first Estructura element.
            if (ListaImportar2.Length != columns.Count)
                throw new ApplicationException(string.Format("Número de campos requeridos: '{0}'. Número de campos del registro: '{1}'", columns.Count, ListaImportar2.Length));
            switch (oParam.Accion)
            {

                    #region Acciones

                case "I":
                    // The transaction is opened before any field is checked, and CommitTransaction
                    // below is reached only when every validation and the insert succeed.
                    Motor.BeginTransaction();
                    // Each raw field goes with its zero-based index and the structure XML to
                    // ValidarxEstrucXML, and the checks that follow read the values it returns,
                    // not the raw strings.
                    for (i = 0; i < ListaImportar2.Length; i++)
                        ListaImportar[i] = validar.ValidarxEstrucXML(oParam.EstructuraXML, i, ListaImportar2[i].ToString());
                    // Field 0 is the manual code, and CodCargo serves here and below as a scratch
                    // decimal for each numeric field.
                    Dato = ListaImportar[0].ToString();
                    if (string.IsNullOrWhiteSpace(Dato) || !decimal.TryParse(Dato, out CodCargo)) 
                        throw new ApplicationException("Codigo de Manual Cargo NO valido");
                    if (string.IsNullOrEmpty(bdManualCargo.ValidaManualCargo(CodCargo)))
                        throw new ApplicationException("Codigo de Manual Cargo NO existe");
                    CodManual = CodCargo;
                
                    Dato = ListaImportar[1].ToString();
                    if (Dato == "" || !Validar.EsNumero(Dato))
                        throw new ApplicationException("Codigo de Atributo NO valido");
                    if (decimal.TryParse(Dato, out CodCargo))
                    {
                        if (string.IsNullOrEmpty(bdAtributo.ValidaCodAtributo(CodCargo)))
                            throw new ApplicationException("Codigo de Atributo NO existe");
                        CodAtributo = CodCargo;
                    }
                   
                    // Field 2 stays text for the "G" lookup and the insert, and it is converted to
                    // decimal only for the duplicate check.
                    Dato = ListaImportar[2].ToString();
                    if (string.IsNullOrWhiteSpace(Dato)) 
                       throw new ApplicationException("Codigo de Cargo NO valido");
                    if (string.IsNullOrEmpty(bdAtributoCargo.ConsultarCargo(Dato.ToString(), "G")))
                        throw new ApplicationException("Codigo de Cargo NO existe");
                    var codcargoString = Dato;
                   
                    Dato = ListaImportar[3].ToString();
                    if (string.IsNullOrWhiteSpace(Dato))
                        throw new ApplicationException("Peso NO valido");
                    // The weight bounds are inclusive, so 1 and 100 pass while 0.5 or 101 are
                    // rejected.
                    if (decimal.TryParse(Dato, out CodCargo))
                    {
                        if (CodCargo < 1 || CodCargo > 100)
                            throw new ApplicationException("Peso debe ser entre el 1 y el 100");
                        Peso = CodCargo;
                    }
                   
                    // An empty optional field becomes DBNull.Value so the insert writes a database
                    // null, while a non-empty date must pass ConvertirFecha.
                    Dato = ListaImportar[4].ToString();
                    if (!string.IsNullOrWhiteSpace(Dato))
                        FechaIni = ConvertirFecha(Dato, "Fecha Inicial no válida");
                    else
                        FechaIni = DBNull.Value;
                    Dato = ListaImportar[5].ToString();
                    if (!string.IsNullOrWhiteSpace(Dato))
                        FechaFinal = ConvertirFecha(Dato, "Fecha Final no válida");
                    else
                        FechaFinal = DBNull.Value;
                    Dato = ListaImportar[6].ToString();
                    if (string.IsNullOrWhiteSpace(Dato))
                        NroActoAdmin = DBNull.Value;
                    else
                        NroActoAdmin = Dato;

                    Dato = ListaImportar[7].ToString();
                    if (string.IsNullOrWhiteSpace(Dato))
                        FecActoAdmin = DBNull.Value;
                    else
                        FecActoAdmin = ConvertirFecha(Dato, "Acto Administrativo Fecha no válida");

                    Dato = ListaImportar[8].ToString();
                    if (string.IsNullOrWhiteSpace(Dato))
                        CodActoAdmin = DBNull.Value;
                    else
                        CodActoAdmin = decimal.Parse(Dato);

                    Dato = ListaImportar[9].ToString();
                    if (string.IsNullOrWhiteSpace(Dato))
                        DesActoAdmin = DBNull.Value;
                    else
                        DesActoAdmin = Dato;

                    //VALIDACION FINAL
                    if (bdAtributoCargo.ExisteAtributoXCargo(CodAtributo, "G", Convert.ToDecimal(codcargoString), CodManual))
                        throw new ApplicationException(
                            "Atributo ya existe para este ManualCargo y CodCargo");
                    // The sequence comes from Motor.SecuenciaCodigo with the table, key and
                    // sequence column names, the attribute code, and a filter built from the
                    // manual code, so CodManual 7 yields "CodManualCargo =7".
                    Secuencia = Motor.SecuenciaCodigo("AtributoCargoEmpresa_TEO", "CodAtributo",
                        "Secuencia", CodAtributo, "CodManualCargo =" + CodManual);
                    // Runs only after the duplicate check for this attribute, type "G", position
                    // code and manual has passed; the manual code is passed as text.
                    bdAtributoCargo.InsertarImportacion(CodAtributo, codcargoString, CodManual.ToString(), Secuencia, Peso, FechaIni, FechaFinal, NroActoAdmin,
                        FecActoAdmin, CodActoAdmin, DesActoAdmin);
                    Motor.CommitTransaction();
                    break;
                #endregion
                case "U":
                    break;

                case "D":
                    break;
                case "E":
                    break;
            }
        }

        #region Destructor
        /// <summary>
        ///     Garbage Collector
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Vefiricar que el método haya sido llamado directamente o por medio del finalizador
            if (disposing)
            {
                // Llamar al Dispose de los atributos de la clase aquí.
                bdAtributoCargo.Dispose();
                bdAtributo.Dispose();
                bdManualCargo.Dispose();


            }
            // The fields are nulled whether or not disposing is true, and base.Dispose() runs
            // last.
            bdAtributoCargo = null;
            bdAtributo = null;
            bdManualCargo = null;
            base.Dispose();
        }
        #endregion


        /// <summary>
        /// Reads the day from characters 0–1, the month from 3–4 and the year from 6–9, ignoring
        /// positions 2 and 5, so "15/03/2020" becomes 15 March 2020.
        /// </summary>
        public DateTime ConvertirFecha(string Dato, string Campo)
        {
            int dia = 0, mes = 0, ano = 0;
            try
            {
                if (Validar.EsNumero(Dato.Substring(0, 2)))
                    dia = int.Parse(Dato.Substring(0, 2));
                if (Validar.EsNumero(Dato.Substring(3, 2)))
                    mes = int.Parse(Dato.Substring(3, 2));
                // A part that is not numeric stays 0, and a zero day or month makes the DateTime
                // constructor throw; a string shorter than ten characters makes Substring throw.
                if (Validar.EsNumero(Dato.Substring(6, 4)))
                    ano = int.Parse(Dato.Substring(6, 4));

                DateTime DatoF = new DateTime(ano, mes, dia);
                return DatoF;
            }
            catch
            {
                // Every failure surfaces as an ApplicationException whose message is the caller's
                // field text, such as "Fecha Final no válida".
                throw new ApplicationException(Campo);
            }
        }
    }
}
