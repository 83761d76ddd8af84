/*
 * Imports one delimited text record as a new DistribucionBolsaHoraExtra row. Procesar deserializes
 * a ParamProcesar from XML and splits its Registro on the separator. It checks the field count
 * against the Columna nodes of the structure XML. For action "I" with option bit 1 set, it
 * converts each field through Herramientas.ValidarxEstrucXML2 and passes the first ten results, by
 * position, to InsertarDistribucionBolsaHoraExtra. That method validates every field, checks codes
 * against the database and only then builds the view model and inserts it. Actions "U", "D" and
 * "E" do nothing.
 */
using System;
using System.Linq; 
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Xml;
using System.Xml.Serialization;

namespace EvbeLio.PP.Proceso 
{
    public class ImportarDistribucionBolsaHoraExtraPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Owned by this instance and released in Dispose; the insert path does not use it and
        /// opens its own DistribucionBolsaHoraExtraBD instances with the same Motor.
        /// </summary>
        DistribucionBolsaHoraExtraBD bdDistribucionBolsaHoraExtra;
        Validar Herramientas;

        public string sFlagCodEmpleado = "Initial";

        public ImportarDistribucionBolsaHoraExtraPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            bdDistribucionBolsaHoraExtra = new DistribucionBolsaHoraExtraBD(MotorBD);
            Herramientas = new Validar();
        }

        /// <summary>
        /// The database object is disposed only on an explicit dispose (disposing true), but the
        /// reference is cleared in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdDistribucionBolsaHoraExtra.Dispose();
            }
         
            bdDistribucionBolsaHoraExtra = null;
            base.Dispose(disposing);
        }

        public void Procesar(string PamamXML, bool FlagTransaccion) 
        { 
            int iSize = 0;  
            int fila = 0;  
           
            // The XML must describe a ParamProcesar carrying Registro, Separador, EstructuraXML,
            // Accion and Opciones, all of which are read below.
            ParamProcesar paramProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
             
            // char.Parse needs Separador to be exactly one character; an empty or longer string
            // throws FormatException here, before any field check.
            object[] registro = paramProcesar.Registro.Split(char.Parse(paramProcesar.Separador));
            object[] cRegistro1 = registro; 
            object[] miobjeto = new object[cRegistro1.Length];  

            // GetUpperBound(0) is Length - 1, so iSize is 0 only when the split gave a single
            // field. For example "a;b" with ";" gives 1 and passes, while "a,b" with ";" gives 0
            // and is rejected. An empty Registro also gives one field and is rejected.
            iSize = cRegistro1.GetUpperBound(0);
            if (iSize == 0) throw new System.ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            XmlDocument xmlestructura = new XmlDocument();
            xmlestructura.LoadXml(paramProcesar.EstructuraXML);
            // If the structure has no Estructura element, the indexer returns null and the
            // SelectNodes call below throws NullReferenceException instead of an
            // ApplicationException.
            XmlNode estructura = xmlestructura.GetElementsByTagName("Estructura")[0];
            XmlNodeList columnas = estructura.SelectNodes("Columna");
            // The counts must match exactly. For example, a structure with ten Columna nodes and a
            // record with nine fields is rejected with both numbers in the message.
            if (registro.Length != columnas.Count) throw new System.ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", columnas.Count, registro.Length));
 
            switch (paramProcesar.Accion)
            {
                case "I":
                    // Opciones is read as bit flags; when bit 1 is clear, an "I" record is
                    // accepted but nothing is inserted.
                    if ((paramProcesar.Opciones & 1) == 1)  
                    {  
                        for (fila = 0; fila < registro.Length; fila++)
                        { 
                            { 
                                // Each field is converted with the whole structure XML and its
                                // column index, so the structure's column order must match the
                                // record's field order.
                                miobjeto[fila] = Herramientas.ValidarxEstrucXML2(paramProcesar.EstructuraXML, fila, registro[fila].ToString(), "");
                            }
                        }
                        // miobjeto has one slot per record field, so the structure must define at
                        // least ten columns or this call throws IndexOutOfRangeException. Fields
                        // past the tenth are converted but ignored.
                        InsertarDistribucionBolsaHoraExtra(miobjeto[0], miobjeto[1], miobjeto[2], miobjeto[3],
                            miobjeto[4], miobjeto[5], miobjeto[6],miobjeto[7],miobjeto[8],miobjeto[9]);
                    }
                    break;

                case "U":  break;

                case "D": break;

                case "E":  break;
            }
        } 

        /// <summary>
        /// The checks run in argument order and the first failure throws, so nothing is inserted
        /// unless every check passes. The description, hour type, subtype, dependency, both dates
        /// and the hour count are required. The administrative-act type, date and number are
        /// optional.
        /// </summary>
        void InsertarDistribucionBolsaHoraExtra(object oDescripcionDistribucion, object oCodTipoHora, object oCodSubTipoHora, object oCodDependencia, object oFechaInicial, object oFechaFinal, object oCantidadHoras, object oCodTipoActoAdministrativo, object oFechaActoAdministrativo, object oNumeroActoAdministrativo)
        {
            string distribucionbolsahoraextra = "";
            string codDependencia = "";
            string numeroactoadministrativo = "";

            int codTipoHora = 0;
            int codSubTipoHora = 0;
            int cantidad = 0;
            int codactoadministrativo = 0;

            DateTime fechaini;
            DateTime fechafin;
            DateTime? fechaactoadministrativo = null;


            // Converted fields can arrive as DBNull as well as null, so both count as missing;
            // DBNull is a singleton, so the reference comparison is enough.
            if (oDescripcionDistribucion != null && oDescripcionDistribucion != Convert.DBNull)
                distribucionbolsahoraextra = Convert.ToString(oDescripcionDistribucion);
            else
                throw new System.ApplicationException("La descripción de distribución es obligatorio.");

            if (oCodTipoHora != null && oCodTipoHora != Convert.DBNull)
            {
                using (var BD = new DistribucionBolsaHoraExtraBD(Motor))
                {
                    // The numeric check comes before Convert.ToInt32 so that non-numeric text
                    // gives this message rather than a raw FormatException.
                    if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodTipoHora.ToString()))
                    {
                        throw new System.ApplicationException("El codigo del tipo hora, debe ser numerico.");
                    }
                    // Existence is checked in the database, so a well-formed but unknown code is
                    // rejected here.
                    bool existe = BD.ValidaCodTipoHora(Convert.ToInt32(oCodTipoHora));
                    if (existe)
                    {
                        codTipoHora = Convert.ToInt32(oCodTipoHora);
                    }
                    else
                        throw new System.ApplicationException("El codigo del tipo hora no existe."); 
                    
                }

            }
            else
                throw new System.ApplicationException("El codigo del tipo hora es obligatorio.");

            if (oCodSubTipoHora != null && oCodSubTipoHora != Convert.DBNull)
            {
                using (var BD = new DistribucionBolsaHoraExtraBD(Motor))
                {
                    if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodSubTipoHora.ToString()))
                    {
                        throw new System.ApplicationException("El codigo del sub tipo hora, debe ser numerico.");
                    }
                    bool existe = BD.ValidaCodSubTipoHora(Convert.ToInt32(oCodSubTipoHora));
                    if (existe)
                    {
                        codSubTipoHora = Convert.ToInt32(oCodSubTipoHora);
                    }
                    else
                        throw new System.ApplicationException("El codigo del sub tipo hora no existe.");
                   
                }

            }
            else
                throw new System.ApplicationException("El codigo del sub tipo hora es obligatorio.");

            if (oCodDependencia != null && oCodDependencia != Convert.DBNull)
            {
                using (var BD = new DistribucionBolsaHoraExtraBD(Motor))
                {
                    // The dependency code is kept as text, with no numeric check, and only its
                    // existence is verified.
                    bool existe = BD.ValidaCodDependencia(Convert.ToString(oCodDependencia));
                    if (existe)
                    {
                        codDependencia = Convert.ToString(oCodDependencia);
                    }
                    else
                    {
                        throw new System.ApplicationException("El codigo de dependencia no existe.");
                    }
                 
                }

            }
            else
                throw new System.ApplicationException("El codigo de dependencia es obligatorio.");


            if (oFechaInicial != null && oFechaInicial != Convert.DBNull)
            {
                try
                {
                    // Any conversion failure, whatever its cause, is reported as a format error
                    // for this field.
                    fechaini = Convert.ToDateTime(oFechaInicial);
                }
                catch
                {
                    throw new System.ApplicationException("La fecha inicial no tiene el formato correcto.");
                }
            }
            else
                throw new System.ApplicationException("La fecha inicial es obligatorio.");

            if (oFechaFinal != null && oFechaFinal != Convert.DBNull)
            {
                try
                {
                    fechafin = Convert.ToDateTime(oFechaFinal);
                }
                catch
                {
                    throw new System.ApplicationException("La fecha final no tiene el formato correcto.");
                }

            }
            else
                throw new System.ApplicationException("La fecha final es obligatorio.");

            // Equal start and end dates pass; only an end date earlier than the start is rejected.
            if (fechafin < fechaini)
                throw new System.ApplicationException("La fecha final debe ser mayor a la fecha inicial");

            if (oCantidadHoras != null && oCantidadHoras != Convert.DBNull)
            {
                if ((!EVROLIN.HG.Comun.Validar.EsNumero(oCantidadHoras.ToString())))
                {
                    throw new System.ApplicationException("la cantidad de horas debe ser numerico.");
                }
                cantidad = Convert.ToInt32(oCantidadHoras);
                // Zero and negative values are rejected; for example "0" passes the numeric check
                // and fails here.
                if (!(cantidad > 0))
                {
                    throw new System.ApplicationException("La Cantidad de horas debe ser mayor a cero (0).");
                }
            }
            else
                throw new System.ApplicationException("La cantidad de horas es obligatorio.");

            // When absent, the code stays 0, and the view-model step below turns that into null.
            if (oCodTipoActoAdministrativo != null && oCodTipoActoAdministrativo != Convert.DBNull)
            {
                using (var BD = new DistribucionBolsaHoraExtraBD(Motor))
                {
                    if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodTipoActoAdministrativo.ToString()))
                    {
                        throw new System.ApplicationException("El codigo del tipo acto administrativo debe ser numerico.");
                    }
                    bool existe = BD.ValidaoCodTipoActoAdministrativo(Convert.ToInt32(oCodTipoActoAdministrativo));
                    if (existe)
                    {
                        codactoadministrativo = Convert.ToInt32(oCodTipoActoAdministrativo);
                    }
                    else
                        throw new System.ApplicationException("El codigo tipo acto adminitrativo no existe.");
                }
                
            }

            if (oFechaActoAdministrativo != null && oFechaActoAdministrativo != Convert.DBNull)
            {
                try
                {
                    // The date is optional, but if one is supplied and cannot be converted, the
                    // whole record fails.
                    fechaactoadministrativo = Convert.ToDateTime(oFechaActoAdministrativo);
                }
                catch
                {
                    throw new System.ApplicationException("La fecha acto administrativo no tiene el formato correcto.");
                }
            }
            
            if (oNumeroActoAdministrativo != null && oNumeroActoAdministrativo != Convert.DBNull)
            {
                // When absent, the number stays an empty string rather than null.
                numeroactoadministrativo = Convert.ToString(oNumeroActoAdministrativo);
            }
           

            using (var BD = new DistribucionBolsaHoraExtraBD(Motor))
            {
                NuevoDistribucionBolsaHoraExtraViewModel par = new NuevoDistribucionBolsaHoraExtraViewModel();
                par.Distribucionbolsahoraextra = distribucionbolsahoraextra;
                par.Codtipohora = codTipoHora;
                par.Codsubtipohora = codSubTipoHora;
                par.CodDependencia = codDependencia;
                par.Fechaini = fechaini;
                par.Fechafin = fechafin;
                par.Cantidad = cantidad;
                // 0 is the "not supplied" marker, so a code that is present and equal to 0 is also
                // stored as null.
                par.Codactoadministrativo = codactoadministrativo == 0 ? (int?)null : codactoadministrativo;
                par.Fechaactoadministrativo = fechaactoadministrativo;
                par.Numeroactoadministrativo = numeroactoadministrativo;
                // The insert runs inside the using block, so this BD instance is disposed right
                // after it.
                BD.Insertar(par);

            }
        }

        /// <summary>
        /// Reads a day from positions 0-1, a month from 3-4 and a year from 6-9, and does not check
        /// the characters at positions 2 and 5. A part that is not numeric stays 0, which makes the
        /// DateTime constructor throw. For example "05-11-2023" returns true, while "31/02/2024"
        /// and "5/11/2023" return false.
        /// </summary>
        public bool ConvertirFechaValidar(string Dato)
        {
            int dia = 0;
            int mes = 0;
            int ano = 0;

            try
            {
                if (Validar.EsNumero(Dato.Substring(0, 2))) dia = int.Parse(Dato.Substring(0, 2));
                if (Validar.EsNumero(Dato.Substring(3, 2))) mes = int.Parse(Dato.Substring(3, 2));
                if (Validar.EsNumero(Dato.Substring(6, 4))) ano = int.Parse(Dato.Substring(6, 4));

                DateTime fd = new DateTime(ano, mes, dia);

                return true;
            }
            catch
            {
                // Short input (Substring out of range), null input and impossible dates all end
                // here as false rather than an exception.
                return false;
            }

        }

    }
}
