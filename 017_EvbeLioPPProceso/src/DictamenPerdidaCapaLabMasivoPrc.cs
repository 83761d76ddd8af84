/*
 * Imports rows from a delimited text record as pension documents for a loss-of-work-capacity
 * ruling. Procesar deserializes the parameter XML and splits the record with its one-character
 * separator. It converts each field with the validator, following the column list in the structure
 * XML. For action "I" with option bit 1, it passes the converted values to ValidarDatos, which
 * resolves each code against the database. The resulting PensionDocumento_MPP goes to
 * PensionDocumentoPrc.InsertarMasivo. A diagnosis field holding hyphen-separated codes produces
 * one record per code, and the row counter kept on the instance is carried into every error
 * message.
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
    /// The fila counter lives on the instance, so the row numbers in error messages count the
    /// insert-branch calls made on this same object, not positions in a file.
    /// </summary>
    public  class DictamenPerdidaCapaLabMasivoPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Converts each raw field to its typed value according to the column definition in the
        /// structure XML.
        /// </summary>
        private EVROLIN.HG.Comun.Validar Herramientas;
        private readonly PensionDocumentoPrc _pensionDocumentoPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        
        /// <summary>
        /// Starts at 0 and is incremented before the row is processed, so the first imported row is
        /// reported as row 1.
        /// </summary>
        private int fila;        

        public DictamenPerdidaCapaLabMasivoPrc(Motor motor)
                            : base(motor)
        {
            _pensionDocumentoPrc = new PensionDocumentoPrc(motor,false);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            fila = 0;
            Herramientas = new Validar();
        }
        
        /// <summary>
        /// Releases nothing of its own; only the base class cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// ParamXML must deserialize to ParamProcesar, which carries the record text, separator,
        /// structure XML, action letter and option bits used below.
        /// </summary>
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {

            int Numelemen;

            EVROLIN.HG.Proceso.ParamProcesar Param;
            Param = (EVROLIN.HG.Proceso.ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(EVROLIN.HG.Proceso.ParamProcesar), ParamXML);

            //split: se va a encargar de convertir un string (una cadena) en un vector (array) compuesto por subcadenas. La forma de separar una cadena en subcadenas viene determinada por un elemento (cáracter o texto) que actuará como delimitador.
       
            var camposSalida = Param.Registro.Split(char.Parse(Param.Separador));
        
            // Salida gets one slot per field; the later variable reuse does not resize it.
            Numelemen = camposSalida.Length; 
        
            object[] Salida = new object[Numelemen];

            // GetUpperBound(0) is Length - 1, so "a;b;c" split on ';' gives 2, and 0 means the
            // separator never occurred and the record came back as a single field.
            Numelemen = camposSalida.GetUpperBound(0);            

            if (Numelemen == 0)
                throw new System.ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            System.Xml.XmlDocument arch = new System.Xml.XmlDocument();
            // The first "Estructura" element in the structure XML defines the expected fields: its
            // "Columna" children, in document order, match the split fields by position.
            arch.LoadXml(Param.EstructuraXML);

            //Obtener Raiz de la Estructura
            System.Xml.XmlNode Nodo = arch.GetElementsByTagName("Estructura")[0];
            System.Xml.XmlNodeList ListaColumnas = Nodo.SelectNodes("Columna");

            //Se realiza el llamado a la validación de datos por estructura que viene por XML
            int CantValReal = 0;
            string CodigoEmpleado = "";
            
            // Field count must equal column count exactly; a record with one extra or one missing
            // separator is rejected here before any conversion.
            if (camposSalida.Length != ListaColumnas.Count)
                throw new System.ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'",ListaColumnas.Count, camposSalida.Length));
            
            switch(Param.Accion)
            {
                case "I": //Insertar
             
                    // Opciones is a bit mask, and only bit 1 enables insertion; with that bit
                    // clear an "I" record is silently skipped and fila does not advance.
                    if ((Param.Opciones & 1) == 1) //I: Insertar
                    {
                        fila ++; 
                        CantValReal = 0;

                        // CodigoEmpleado starts empty for each record, so columns placed before
                        // the CODEMPLEADO column are validated with an empty employee code, and
                        // the rest get the captured value.
                        while (CantValReal<camposSalida.Length)
                        {
                            XmlNode Col = Nodo.SelectNodes("Columna")[CantValReal];
                            string dName = Col.Attributes["name"].InnerText;
                            if (dName == "CODEMPLEADO")
                                CodigoEmpleado = camposSalida[CantValReal].ToString();
                            // ValidarDatos later unboxes positions 2, 3 and 8 as DateTime, int and
                            // decimal, so the validator must return exactly those types for those
                            // columns or the casts throw InvalidCastException.
                            Salida[CantValReal] = Herramientas.ValidarxEstrucXML2(Param.EstructuraXML, CantValReal, camposSalida[CantValReal].ToString(), CodigoEmpleado);
                            CantValReal ++;
                        }

                        // The character check runs on the whole diagnosis field before splitting,
                        // so one bad character rejects every code in the row.
                        VerificarCaracteres(Salida[7].ToString(), fila);
                        // "A01-B02" gives two codes and two records, both reported under the same
                        // row number; "A01" gives a one-element array and takes the else branch.
                        string[] Splitter = Salida[7].ToString().Split('-');

                        if (Splitter.Length > 1)//Tiene mas de un código diagnóstico
                        {
                            foreach (string codDiagnostico in Splitter)
                            {
                                // Salida[7] is overwritten with each code in turn. Records are
                                // inserted as the loop goes, so when a later code fails
                                // validation, the earlier codes of the same row are already
                                // inserted.
                                Salida[7] = codDiagnostico;
                                PensionDocumento_MPP registr = ValidarDatos(Salida, fila);
                                //inserta en la tabla MASIVO temporal para guardar los documentos
                                _pensionDocumentoPrc.InsertarMasivo(registr);
                            }
                        }
                        else
                        {
                            PensionDocumento_MPP registr = ValidarDatos(Salida, fila);
                            //inserta en la tabla MASIVO temporal para guardar los documentos
                            _pensionDocumentoPrc.InsertarMasivo(registr);
                        }
                    }

                break;
                // Actions "U", "D" and "E" fall through without doing anything, as does any other
                // action letter.
                case "U": //Actualizar
                break;

                case "D": //Eliminar
                break;

                case "E": // Ejecuta Proc o Bloque de PL/SQL Anonimo
                break;
            }

        }

     

        /// <summary>
        /// Reads positions 0 (health entity NIT), 2 (ruling date), 3 (document type), 4 (employee
        /// document number), 7 (diagnosis), 8 (percentage) and 9 (origin). Each lookup that fails
        /// throws ApplicationException with the row number and an inner "Adv" exception. Nothing is
        /// written here; the caller inserts the returned model.
        /// </summary>
        public PensionDocumento_MPP ValidarDatos(object[] camposSalida, int fila)
        {
           
            var codEntidadSalud = _clasesGeneralesPrc.ValidarEntidadSaludPensionadoMasivo(camposSalida[0].ToString(), false);
            // The result is a nullable number: a null value's ToString() is an empty string, so
            // this single test rejects both a missing entity and a code of 0.
            if (string.IsNullOrEmpty(codEntidadSalud.ToString()) || codEntidadSalud == 0)
                throw new ApplicationException(string.Format("No existe una entidad de salud con el Nit {0}. Fila número: {1}", camposSalida[0].ToString(), fila)
                    , new ApplicationException("Adv"));

            // The unboxing cast only succeeds when the validator stored a boxed int; a boxed
            // decimal or long at position 3 throws here.
            var tipoDocumento = _pensionDocumentoPrc.ValidarTipoDocumentoPersona((int)camposSalida[3]);
            if (tipoDocumento == null)
                throw new ApplicationException(string.Format("No existe un tipo de documento con el código {0}. Fila número: {1}",
                camposSalida[3].ToString(), fila), new ApplicationException("Adv"));

            var empleado = _pensionDocumentoPrc.ValidarExisteEmpleado(camposSalida[4].ToString());
            if (empleado == null)
                throw new ApplicationException(string.Format("No existe un empleado con el documento número {0}. Fila número: {1}",
                   camposSalida[4].ToString(), fila), new ApplicationException("Adv"));

            // The employee found by document number must also have an active linkage, checked by
            // employee code.
            var vinculacionActiva = _pensionDocumentoPrc.ValidarVinculacionActiva(empleado.CODEMPLEADO);
            if (!vinculacionActiva)
                throw new ApplicationException(string.Format("No existe una vinculación activa para el empleado con código {0}. Fila número: {1}",
                    empleado.CODEMPLEADO.ToString(), fila), new ApplicationException("Adv"));

            var codDiagnosticoPAC = _clasesGeneralesPrc.ValidarDiagnosticoPensionadoMasivo(camposSalida[7].ToString(), false);
            // Same null-or-zero rule as for the health entity; the non-null Value is relied on
            // later in the duplicate check.
            if (string.IsNullOrEmpty(codDiagnosticoPAC.ToString()) || codDiagnosticoPAC == 0)
                throw new ApplicationException(string.Format("No existe un diagnostico con el código {0}. Fila número: {1}",
                    camposSalida[7].ToString(), fila), new ApplicationException("Adv"));

            var origenPCL = _pensionDocumentoPrc.ValidarExisteOrigenPCL(camposSalida[9].ToString());
            if (origenPCL == null)
                throw new ApplicationException(string.Format("No existe un origen PCl con el código {0}. Fila número: {1}",
                    camposSalida[9].ToString(), fila), new ApplicationException("Adv"));

            //traer cod. tipo Pensión Ley 4-5 V
            string codiTipoPensionDistintaAUni = Motor.LeerConfiguracion2("CODTIPOPEN_DOCMAS", "0");
             // The setting holds comma-separated pension type codes and defaults to "0". For
             // example, "4,5" becomes ["4","5"], which replaces the initial list. Matching
             // compares text, so entries must not carry spaces: " 5" would not match type 5.
             List<string> tipoPensionValida = new List<string> { "0" };
            tipoPensionValida = codiTipoPensionDistintaAUni.Split(',').ToList();
            //traer numVinculacion con el código de empleado
            var pensionado = _pensionDocumentoPrc.ObtenerRegistrosPensionado(empleado.CODEMPLEADO);
            if (pensionado == null)
                throw new ApplicationException(string.Format("No existe registro pensionado con el código de empleado {0}. Fila número: {1}",
            empleado.CODEMPLEADO.ToString(), fila), new ApplicationException("Adv"));
            // Keeps only pension records of the configured types and orders them by linkage number
            // descending, so FirstOrDefault below picks the highest linkage number.
            pensionado = pensionado.Where(x => tipoPensionValida.Contains(x.CODPENSIONTIPO.ToString())).OrderByDescending(x => x.NUMVINCULACION).ToList();

            if (pensionado ==null || !(pensionado.Count > 0))
            {
                throw new ApplicationException(string.Format("No existe registro de tipo de pensión {0}, para el pensionado con código {1}. Fila número: {2}",
                    codiTipoPensionDistintaAUni, empleado.CODEMPLEADO.ToString(), fila), new ApplicationException("Adv"));
            }

            //validar que no exista documento de pensión con tipo dictamen y fecha documento igual al registro a guardar   CODTIPOPEN_DOCMAS
            var documentoDictamen = _pensionDocumentoPrc.ExisteDocumentoPensionDictamen((DateTime)camposSalida[2], (decimal)camposSalida[8], codDiagnosticoPAC.Value, pensionado.FirstOrDefault().NUMVINCULACION);
            // A ruling with the same date, percentage, diagnosis and linkage already stored
            // rejects the row; each hyphen-separated diagnosis is checked on its own.
            if(documentoDictamen!=null)
                throw new ApplicationException(string.Format("El registro del dictamen ya esta registrado y no se puede duplicar para el código empleado {0}. Fila número: {1}",
                    empleado.CODEMPLEADO.ToString(), fila), new ApplicationException("Adv"));

            // The record is tied to the newest qualifying pension linkage, and its next update
            // date is derived from the ruling date by FechaVencimientoDictamenMasivo.
            var PensionDocumentoMasivo_MPP = new PensionDocumento_MPP
            {
                NUMVINCULACION = pensionado.FirstOrDefault().NUMVINCULACION,
                FECHAVALORACION = (DateTime)camposSalida[2], //fecha dictamen
                CODENTIDADSALUDPENSIONADO = codEntidadSalud,
                PORCENTAJEINVALIDEZ = (decimal)camposSalida[8], //porcentaje perdida
                CODDIAGNOSTICOPENSIONADO = codDiagnosticoPAC,
                CODORIGENPCL = origenPCL.CODORIGENPCL,
                //Se obtiene la fecha maxima de invalidez
                FECHAPROXIMAACTUALIZACION = _pensionDocumentoPrc.FechaVencimientoDictamenMasivo((DateTime)camposSalida[2])
            };

            return PensionDocumentoMasivo_MPP;
        }

        /// <summary>
        /// Only '.', ',' and space are rejected, so any other character passes this check and is
        /// left for the diagnosis lookup to accept or reject.
        /// </summary>
        private static void VerificarCaracteres(string cadena, int fila)
        {
            if (cadena.Contains(".") || cadena.Contains(",") || cadena.Contains(" "))
            {
                throw new ApplicationException(string.Format("El campo codDiagnostico, no puede contener comas, puntos, punto y comas o espacios, solo puede ser sepárado por guion (-), en caso de tener mas de un código diagnostico para el empleado. Fila número: {0}",
                fila), new ApplicationException("Adv"));
            }
        }

    }

}
