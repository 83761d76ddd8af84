/*
 * Loads a delimited text file of employee evaluation rows one line at a time. For each line it
 * either creates agreed items (case "I") or records grades on existing ones (case "U"). Every
 * rejected line is written with its reason to a companion file named after the input plus
 * "Msg.txt". EjecutarCargueMasivo drives the loop and hands each non-empty line to
 * bProcesarLineaEDCargueMasivo, which checks the common key fields, looks up the evaluation class
 * and routes the line to a compromiso method for class 1 or a competencia method for class 2.
 * Those methods return "" on success or a message on failure, and the line processor copies any
 * message into the shared sRespuesta field that the loop reads back.
 */
using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Holds one Motor and one long-lived EvaluacionEmpleadoElementoCargueMasivoBD for the whole
    /// load, while other data-access objects are created and disposed per call. Each line's failure
    /// message passes through the instance field sRespuesta, so one instance handles one line at a
    /// time.
    /// </summary>
    public class EvaluacionEmpleadoElementoCargueMasivoPrc
    {
        /// <summary>
        /// Shared by the validation methods for existence checks and grade updates; built once in
        /// the constructor from the same Motor.
        /// </summary>
        private EvaluacionEmpleadoElementoCargueMasivoBD bdEECargueMasivo;
        /// <summary>
        /// Passed to every data-access and process object this class creates, so they all work
        /// through the same Motor.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Failure reason for the line being processed: cleared by EjecutarCargueMasivo before each
        /// line, set by bProcesarLineaEDCargueMasivo when it returns false, then written to the
        /// message file.
        /// </summary>
        private string sRespuesta;

        /// <summary>
        /// The Motor must be given here before any load runs, because the shared BD object is built
        /// from it.
        /// </summary>
        public EvaluacionEmpleadoElementoCargueMasivoPrc(Motor Motor)
        {
            this.Motor = Motor;
            this.bdEECargueMasivo = new EvaluacionEmpleadoElementoCargueMasivoBD(Motor);
        }
        /// <summary>
        /// Returns four values joined by "&amp;": lines read, lines accepted, lines rejected and
        /// the message file path. For example, a ten-line file datos.csv with two rejected lines
        /// yields "10&amp;8&amp;2&amp;datos.csvMsg.txt". sSeparador and sCaso are passed unchanged
        /// to every line.
        /// </summary>
        public string EjecutarCargueMasivo(string sArchivo, string sSeparador, string sCaso)
        {           
            System.IO.FileStream reader;
            System.IO.StreamReader fs;
            System.IO.StreamWriter sw;
            string sLinea;
            string sLinea2;
            string sLineaError;
            // dNumLinea counts every line read, blank ones included, and each iteration adds one
            // to exactly one of the other two counters, so after the loop it equals their sum.
            decimal dNumLinea = 0;
            decimal dNumLineasOk = 0;
            decimal dNumLineasError = 0;
            //abre el archivo 
            reader = System.IO.File.OpenRead(sArchivo);
            //crea el archivo de Msg
            sw = System.IO.File.CreateText(sArchivo + "Msg.txt");
            // File.CreateText above replaces any message file left by an earlier run on the same
            // input, so each run starts with an empty message file.
            fs = new System.IO.StreamReader(reader);
            // Peek returns -1 at end of file, so the loop reads every line; a final newline does
            // not add an extra empty line.
            while (fs.Peek() > -1)
            {
                // Reset so a message left from the previous line cannot appear in this line's
                // error entry.
                sRespuesta = "";
                dNumLinea++;  //numero de la linea del archivo para presentar en los mensajes
                sLinea = fs.ReadLine().ToString(); //lee linea del archivo
                // Only an exactly empty line is rejected here; a line holding only spaces is still
                // passed on to field parsing.
                if (sLinea != "") //si la linea no esta vacia validar datos y cargar informacion a la BD                
                {
                    if (bProcesarLineaEDCargueMasivo(sLinea, sSeparador, sCaso, decimal.Parse(dNumLinea.ToString())))
                    {
                        dNumLineasOk++;
                    }
                    else
                    {
                        // sRespuesta was filled by bProcesarLineaEDCargueMasivo when it returned
                        // false; an entry reads, for example, "Linea 7: El Codigo del Empleado no
                        // es valido".
                        sLineaError = "Linea " + dNumLinea.ToString() + ": " + sRespuesta;
                        sw.WriteLine(sLineaError);
                        dNumLineasError++;
                    }

                }
                else
                {
                    sLineaError = "Linea " + dNumLinea.ToString() + ": no contiene datos";
                    sw.WriteLine(sLineaError);
                    dNumLineasError++;
                }
            }

            // The reader and writer are closed only after the last line, so the message file is
            // complete only once the loop has ended.
            fs.Close();
            sw.Close();
            reader.Close();

            sLinea2 = dNumLinea.ToString() + "&" + dNumLineasOk.ToString() + "&" + dNumLineasError.ToString() + "&" + sArchivo + "Msg.txt";

            return sLinea2;
        }

        /// <summary>
        /// Returns true when the line was applied; on false, sRespuesta holds the reason. Checks
        /// run in a fixed order and the first failure stops the line: field count, key fields, the
        /// existing competencia for updates, evaluation class, the employee's evaluation, then the
        /// class-specific method.
        /// </summary>
        public bool bProcesarLineaEDCargueMasivo(string sLinea, string sSeparador, string sCaso, decimal dLinea)
        {
            string sDato = "";
            string sRespuestaInterna="";
            decimal dCodEvaluacion = 0;
            decimal dCodEmpleado = 0;
            decimal dSecuencia = 0;
            decimal dCodCompetencia = 0;
            try
            {
                bool bExiste;
                // Every character of sSeparador acts as a separator and empty fields are kept, so
                // ";;" yields an empty field that the == "" checks below reject.
                string[] sDatos = sLinea.Split(sSeparador.ToCharArray());
                // GetUpperBound(0) is the last index, one less than the field count: 14 fields
                // give 13.
                int datosLong = sDatos.GetUpperBound(0);
                switch (sCaso) {
                    // Insert lines need exactly 14 fields, indexes 0 to 13, because field 13 is
                    // passed on below.
                    case "I":
                        if (datosLong != 13)
                        {
                            sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                            return false;
                        }
                        break;
                    // Update lines need exactly 12 fields, indexes 0 to 11, which covers the
                    // highest index read on the update path.
                    case "U":
                        if (datosLong == 11)
                        {
                            break;
                        }
                        sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                        return false;
                    // Any other case value, including lowercase "i" or "u", fails every line,
                    // since the string comparison is case-sensitive.
                    default:
                        sRespuesta = "El Caso (I o U) no es válido, Consulte a su Proveedor";
                        return false;
                }
                
                // Key fields come from fixed positions: 0 evaluation, 4 employee, 2 sequence, 7
                // competencia; fields 1, 3 and 5 are not read on either path.
                sDato = sDatos[0].ToString();
                if ((sDato == "") || (!Validar.EsNumero(sDato)))
                {
                    sRespuesta = "El Codigo de la Evaluacion no es valido";
                    return false;
                }
                // If decimal.Parse throws here, the outer catch turns the exception message into
                // the line's reason.
                dCodEvaluacion = decimal.Parse(sDato);

                sDato = sDatos[4].ToString();
                if ((sDato == "") || (!Validar.EsNumero(sDato)))
                {
                    sRespuesta = "El Codigo del Empleado no es valido";
                    return false;
                }
                dCodEmpleado = decimal.Parse(sDato);

                sDato = sDatos[2].ToString();
                if ((sDato == "") || (!Validar.EsNumero(sDato)))
                {
                    sRespuesta = "La Secuencia de Evaluacion Empleado no es valida";
                    return false;
                }
                dSecuencia = decimal.Parse(sDato);
                sDato = sDatos[7].ToString();
                if ((sDato == "") || (!Validar.EsNumero(sDato)))
                {
                    sRespuesta = "la Competencia no es valida";
                    return false;
                }
                dCodCompetencia = decimal.Parse(sDato);
                // For updates, the competencia in field 7 must already be registered for this
                // evaluation and employee; this runs before the class is known, so it applies to
                // class 1 update lines too.
                if (sCaso == "U")
                {
                    //valida que la competencia exista para poder modificarla
                    using (EvaluacionEmpleadoElementoCargueMasivoBD bdConsulta = new EvaluacionEmpleadoElementoCargueMasivoBD(Motor))
                    {
                        // The lookup must return the same code that was asked for; any other value
                        // counts as not found.
                        decimal dCompetenciaExistente = bdConsulta.ConsultarCompetencia(dCodEvaluacion, dCodEmpleado, dCodCompetencia);
                        if (dCompetenciaExistente != dCodCompetencia)
                        {
                            sRespuesta = "La competencia no existe para ser modificada.";
                            return false;
                        }
                    }
                }
                //valida existencia de la evaluacion y obtiene los datos necesarios
                decimal dEvaluacionClase = bdEECargueMasivo.ObtieneClaseEvaluacion(dCodEvaluacion);
                // A class of zero is the lookup's not-found result, which the message treats as a
                // missing or inactive evaluation.
                if (dEvaluacionClase == decimal.Zero)
                {
                    sRespuesta = "La Evaluacion No Existe, o No esta Activa.";
                    return false;
                }
                // Both cases need the employee's evaluation in the given sequence to exist
                // already; this class only adds items or grades to it.
                bExiste = bdEECargueMasivo.ExisteEvaluacionEmpleado(dCodEvaluacion, dCodEmpleado, dSecuencia);
                if (!(bExiste))
                {
                    sRespuesta = "La Evaluacion para el Empleado en La Secuencia dada no Existe";
                    return false;
                }
                // Update routing: class 1 grades a compromiso from fields 9 (code) and 11 (grade);
                // class 2 grades a competencia element from fields 7, 9 and 11.
                if (sCaso == "U")
                {
                    //actualizacion de calificaciones
                    if (dEvaluacionClase == decimal.One)
                    {
                        sRespuestaInterna = ValidaCalificacionCompromisos(dCodEvaluacion, dCodEmpleado, dSecuencia, sDatos[9].ToString(), sDatos[11].ToString());
                        if (sRespuestaInterna != "")
                        {
                            sRespuesta = sRespuestaInterna;
                            return false;
                        }
                        return true;
                    }
                    // decimal.Parse("2") is just the value 2; the second evaluation class.
                    if (dEvaluacionClase == decimal.Parse("2"))
                    {
                        sRespuestaInterna = ValidaCalificacionCompetencias(dCodEvaluacion, dCodEmpleado, dSecuencia, sDatos[7].ToString(), sDatos[9].ToString(), sDatos[11].ToString());
                        if (sRespuestaInterna != "")
                        {
                            sRespuesta = sRespuestaInterna;
                            return false;
                        }
                        return true;
                    }
                    sRespuesta = "La Clase de Evaluación no es la esperada (1-Administrativos, 2-Docentes).";
                    return false;
                }
                // Insert routing: both classes receive fields 6 to 13 in the same order, but each
                // method gives them its own meaning.
                if (dEvaluacionClase == decimal.One)  //validar desde el caso de evaluacion de compromisos
                {
                    //validacion de evaluacion por Compromisos

                    sRespuestaInterna = ValidaConcertacionCompromisos(dCodEvaluacion, dCodEmpleado, dSecuencia, sDatos[6].ToString(), sDatos[7].ToString(), sDatos[8].ToString(), sDatos[9].ToString(), sDatos[10].ToString(), sDatos[11].ToString(), sDatos[12].ToString(), sDatos[13].ToString());
                    if (sRespuestaInterna != "")
                    {
                        sRespuesta = sRespuestaInterna;
                        return false;
                    }

                    return true;
                }
                if (dEvaluacionClase == decimal.Parse("2"))  //validar desde el caso de evaluacion de Competencias
                {
                    sRespuestaInterna = ValidaConcertacionCompetencias(dCodEvaluacion, dCodEmpleado, dSecuencia, sDatos[6].ToString(), sDatos[7].ToString(), sDatos[8].ToString(), sDatos[9].ToString(), sDatos[10].ToString(), sDatos[11].ToString(), sDatos[12].ToString(), sDatos[13].ToString());
                    if (sRespuestaInterna != "")
                    {
                        sRespuesta = sRespuestaInterna;
                        return false;
                    }
                    return true;
                }
                sRespuesta = "La Clase de Evaluación no es la esperada (1-Administrativos, 2-Docentes).";
                return false;
            }
            catch (Exception e)
            {
                // Any exception not caught deeper becomes the line's message, so an exception
                // while processing one line does not stop the file loop.
                sRespuesta = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Validates and inserts one compromiso for a class 1 evaluation, returning "" or the first
        /// failure message. Field 6 is the compromiso type and field 8 a free-text goal: when field
        /// 8 is empty, field 7 must name an attribute of that type; when it is present, field 7 is
        /// ignored and stored as 0. Fields 9 to 12 are date, unit, text and puntaje, and field 13
        /// is an optional grade.
        /// </summary>
        public string ValidaConcertacionCompromisos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, string sDato6, string sDato7, string sDato8, string sDato9, string sDato10, string sDato11, string sDato12, string sDato13)
        {
            try
            {
                using (EvalEmpleadoCompromisoBD EvalEmpleadoCompromisoBD = new EvalEmpleadoCompromisoBD(this.Motor))
                {
                    string sRespuestaInterna = "";
                    string sMsjResultado = "";
                    string sTipoMeta = "";
                    string sUnidadMedida = "";
                    string sEsCalificable = "";
                    decimal dCodAtributo = 0;
                    decimal dCodAtributoTipo = 0;
                    decimal dPuntaje = 0;
                    decimal dCalificacion = 0;
                    
                    
                    DateTime dFechaMeta = DateTime.Now;
                    
                    #region Capturo y Valido lo del Compromiso
                    if ((sDato6 == "") || (!Validar.EsNumero(sDato6)))
                    {
                        return "El Codigo de Tipo de Compromiso No es valido";
                    }
                    // Example: type 3 with field 8 empty and field 7 "15" needs attribute 15 under
                    // type 3; with field 8 filled, the attribute becomes 0 and only type 3 must
                    // exist.
                    if (sDato8 == "")
                    {
                        if ((sDato7 == "") || (!Validar.EsNumero(sDato7)))
                        {
                            return "El Campo Compromiso No es valido";
                        }
                        if (!(bdEECargueMasivo.ExisteCompromisoTipo_Atributo(decimal.Parse(sDato6), decimal.Parse(sDato7))))
                        {
                            return "El Atributo No existe";
                        }
                    }
                    else
                    {
                        sDato7 = "0"; 
                        if (!(bdEECargueMasivo.ExisteCompromisoTipo(decimal.Parse(sDato6))))
                        {
                            return "El Tipo de Compromiso No existe";
                        }
                    }
                    dCodAtributoTipo = decimal.Parse(sDato6);
                    dCodAtributo = decimal.Parse(sDato7);
                    sTipoMeta = sDato8;
                    // Get_Compromiso is checked here only for its "ERROR" sentinel; sCompromiso is
                    // replaced by field 11 a few lines below, before the insert.
                    string sCompromiso = Get_Compromiso(dCodAtributo, sTipoMeta);
                    if (sCompromiso == "ERROR")
                    {
                        return "El Codigo de Compromiso no Existe en el sistema";
                    }
                    #endregion

                    // The type's calificable flag decides whether a puntaje is required, parsed
                    // and checked against limits.
                    sEsCalificable = EvalEmpleadoCompromisoBD.Get_EsCalificable(int.Parse(dCodAtributoTipo.ToString()));
                    // DatosCompromisos validates the text fields before any of them is parsed, so
                    // the DateTime.Parse and decimal.Parse below see checked values.
                    sMsjResultado = DatosCompromisos(sDato9, sDato10, sDato11, sDato12, sEsCalificable);
                    if (sMsjResultado != "") return sMsjResultado;
                    dFechaMeta = DateTime.Parse(sDato9);
                    sUnidadMedida = sDato10;
                    sCompromiso = sDato11;
                    // For a type that is not calificable the puntaje stays 0 and field 12 is not
                    // read.
                    if (sEsCalificable == "S") dPuntaje = decimal.Parse(sDato12);
                    // An empty grade leaves the calificacion at 0; a non-empty, non-numeric one
                    // rejects the line.
                    if (sDato13 != "")
                    {
                        if (Validar.EsNumero(sDato13)) dCalificacion = decimal.Parse(sDato13);
                        else return "La Calificacion debe ser Numerica.";
                    }
                    // Only calificable compromisos are refused when the employee already has
                    // concertados ones, and only they must pass the puntaje limits; other types
                    // skip both checks.
                    if (sEsCalificable == "S")
                    {
                        if (bdEECargueMasivo.ExisteEvaluacionEmpleadoCompromiso(dCodEvaluacion, dCodEmpleado, dSecuencia))
                        {
                            return "Ya tiene Compromisos Concertados";
                        }
                        sMsjResultado = PuntajeCompromisos(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributoTipo, dPuntaje, dCalificacion);
                        if (sMsjResultado != "") return sMsjResultado;
                    }
                

                    decimal CompromisoCodigo = (decimal)EvalEmpleadoCompromisoBD.Get_CodigoCompromiso(dCodEvaluacion, dCodEmpleado);

                    string sTipoComp;
                    // sTipoComp is "N" when a free-text goal was given and "S" when the compromiso
                    // comes from an attribute.
                    if (sTipoMeta != "") sTipoComp = "N"; else sTipoComp = "S";
                    // Passes the tag "CM", the same tag the competencia element insert uses.
                    int i = EvalEmpleadoCompromisoBD.Insertar(dCodEvaluacion, dCodEmpleado, dSecuencia, CompromisoCodigo, dCodAtributoTipo, dCodAtributo, sTipoMeta, sTipoComp, sUnidadMedida, dFechaMeta, sCompromiso, dPuntaje, dCalificacion, "CM");

                    return "";
                }

            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Checks in a fixed order and returns the first failure: goal text, then a date that
        /// Validar.EsFecha accepts, then criterios, then a numeric puntaje, but only when
        /// EsCalificable is "S". Returns "" when all checks pass; no field is parsed here.
        /// </summary>
        public string DatosCompromisos(string FechaMeta, string Meta, string Criterios, string Puntaje, string EsCalificable)
        {
            try
            {
                if (Meta != "")
                {
                    if (FechaMeta != "" && Validar.EsFecha(FechaMeta))
                    {
                        if (Criterios != "")
                        {
                            if (EsCalificable == "S")
                            {
                                if (Puntaje != "" && Validar.EsNumero(Puntaje))
                                    return "";
                                else
                                    return "El puntaje no es valido";
                            }
                            else
                                return "";
                        }
                        else
                            return "El campo de Criterios es requerido";
                    }
                    else
                        return "La Fecha establecida para la Meta no es valida";
                }
                else
                    return "El campo Meta es requerido";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Accepts a compromiso puntaje only when 0 &lt; Puntaje &lt;= type limit, Calificacion
        /// &lt;= Puntaje and Puntaje &lt;= the employee's maximum, and returns "" or the first rule
        /// broken. Example: limit 50, maximum 20, puntaje 30 and grade 25 pass the first three
        /// checks and fail on the maximum of 20.
        /// </summary>
        public string PuntajeCompromisos(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromisoTipo, decimal Puntaje, decimal Calificacion)
        {
            try
            {
                using (EvalEmpleadoCompromisoBD EvalEmpleadoCompromisoBD = new EvalEmpleadoCompromisoBD(Motor))
                {
                    // The limit is read per compromiso type and converted through its text into a
                    // decimal; zero means no limit is configured and stops the insert.
                    decimal Limite = decimal.Parse(EvalEmpleadoCompromisoBD.Get_CalificaionLimite(int.Parse(CodCompromisoTipo.ToString())).ToString());
                    if (Limite == 0)
                    {
                        return "No se encuentra parametrizado el limite Superior de calificacion para el compromiso. Imposible insertar";
                    }
                    if (Puntaje <= Limite)
                    {
                        if (Puntaje > 0)
                        {
                            if (Calificacion <= Puntaje)
                            {
                                decimal CintControlInterno;
                                decimal CalificacionMaxima;

                                // The control interno value is fetched first because the maximum
                                // lookup takes it as an input.
                                CintControlInterno = EvalEmpleadoCompromisoBD.GetCalificacionControlInterno(CodEvaluacion, CodEmpleado, Secuencia);

                                CalificacionMaxima = EvalEmpleadoCompromisoBD.GetCalificacionMaxima(CodEvaluacion, CodEmpleado, Secuencia, CintControlInterno);
                                if (Puntaje > CalificacionMaxima)
                                    return "El puntaje supera el puntaje maximo. El maximo puntaje puede pude ser menor o igual a : " + CalificacionMaxima.ToString();
                                else
                                    return "";
                            }
                            else
                                return "La calificacón no puede ser mayor al puntaje";
                        }
                        else
                            return "El puntaje, no puede ser inferior menor o igual a 0";
                    }
                    else
                        return "La calificacion supera el limite de " + Limite.ToString() + " establecido, para el compromiso";
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Grades an existing compromiso on an update line, with field 9 as the compromiso code and
        /// field 11 as the grade. The grade must be numeric, non-empty, not the text "0", and not
        /// above the stored puntaje; for example, puntaje 20 rejects 25 and accepts 18. Only the
        /// grade is written; no totals are recomputed on this path.
        /// </summary>
        public string ValidaCalificacionCompromisos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, string sDato9, string sDato11)
        {
            try {
                decimal dCodCompromiso = 0;
                decimal dPuntaje = 0;
                decimal dCalificacion = 0;
                #region Capturo y Valido lo del Compromiso
                if ((sDato9 == "") || (!Validar.EsNumero(sDato9)))
                {
                    return "El Codigo de Compromiso No es valido";
                }
                dCodCompromiso = decimal.Parse(sDato9);      
                #endregion                
                using (EvalEmpleadoCompromisoBD evalEmpleadoCompromisoBd = new EvalEmpleadoCompromisoBD(this.Motor))
                {
                    
                    // The stored puntaje sets the upper bound for the grade; it is read before the
                    // existence check at the end, so for an unknown code the grade rule is applied
                    // first.
                    dPuntaje= evalEmpleadoCompromisoBd.GetPuntajeCompromiso(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodCompromiso);

                }

                if ((sDato11 != "") && (sDato11 != "0") && (Validar.EsNumero(sDato11)))
                {
                    if (decimal.Parse(sDato11) > dPuntaje) return "La Calificación no puede ser Mayor al Puntaje";
                    dCalificacion = decimal.Parse(sDato11);
                }
                else
                {
                    return "La Calificacion No es Valida.";  
                }
                if (!(bdEECargueMasivo.ExisteEvaluacionEmpleadoCompromiso(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodCompromiso)))
                {
                    return "No Existe el Compromiso";
                }
                bdEECargueMasivo.ActualizarCalCompromisos(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodCompromiso, dCalificacion);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Validates and inserts one competencia element for a class 2 evaluation. Fields: 6
        /// attribute type, 7 attribute, 8 element text, 9 deadline, 10 criterios, 11 evidencias, 12
        /// puntaje, 13 optional grade. Once every check passes, it inserts the attribute row, then
        /// the element row, then refreshes the attribute's accumulated values and the evaluation's
        /// results, in that order.
        /// </summary>
        public string ValidaConcertacionCompetencias(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, string sDato6, string sDato7, string sDato8, string sDato9, string sDato10, string sDato11, string sDato12, string sDato13)
        {

            try {
                using (EvaluacionEmpleado2BD evaluacionEmpleadoBd = new EvaluacionEmpleado2BD(Motor))
                using (EvaluacionEmpleadoAtributoBD evaluacionEmpleadoAtributoBD = new EvaluacionEmpleadoAtributoBD(Motor))
                using (EvaluacionEmpleadoElementoBD evaluacionEmpleadoElementoBd = new EvaluacionEmpleadoElementoBD(Motor))
                {
                    
                    string sRespuestaInterna="";
                    string sMsjResultado = "";
                    string sElemento = "";
                    string sCriterios = "";
                    string sEvidencias = "";
                    
                    decimal dCodAtributo = 0;
                    decimal dCodAtributoTipo = 0;
                    decimal dPuntaje = 0;
                    decimal dCalificacion = 0;

                    DateTime dFechaLimite = DateTime.Now;

                    #region Capturo y Valido lo del Atributo
                    if ((sDato6 == "") || (!Validar.EsNumero(sDato6)))
                    {
                        return "El Codigo de Tipo de Atributo No es valido";
                    }
                    if ((sDato7 == "") || (!Validar.EsNumero(sDato7)))
                    {
                        return "El Codigo de Atributo No es valido";
                    }
                    // The attribute must belong to the given type and must also be assigned to the
                    // employee's cargo for this evaluation.
                    if (!(bdEECargueMasivo.ExisteAtributoTipo_Atributo(decimal.Parse(sDato6), decimal.Parse(sDato7))))
                    {
                        return "El Atributo No Corresponde al Tipo de Atributo dado";
                    }                    
                    dCodAtributoTipo = decimal.Parse(sDato6);
                    dCodAtributo = decimal.Parse(sDato7);
                    if (!(CargaAtributosPorCargo(dCodEmpleado, dCodEvaluacion, dCodAtributoTipo, dCodAtributo)))
                    {
                        return "El Atributo no esta asignado al cargo";
                    }
                    #endregion
                    // Field checks run before parsing, so DateTime.Parse and decimal.Parse below
                    // see values Validar accepted.
                    sRespuestaInterna = DatosCompetencias(sDato8, sDato9, sDato10, sDato11, sDato12);
                    if (sRespuestaInterna != "") return sRespuestaInterna;
                    sElemento = sDato8;
                    dFechaLimite = DateTime.Parse(sDato9);
                    sCriterios = sDato10;
                    sEvidencias = sDato11;
                    dPuntaje = decimal.Parse(sDato12);
                    if (sDato13 != "")
                    {
                        if (Validar.EsNumero(sDato13)) dCalificacion = decimal.Parse(sDato13);
                        else return "La Calificacion debe ser Numerica.";
                    }
                    // The line is refused whenever ExisteEvaluacionEmpleadoCompetencia reports
                    // competencias already concertadas for this evaluation, employee and sequence.
                    bool bExisteProceso = bdEECargueMasivo.ExisteEvaluacionEmpleadoCompetencia(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    if (bExisteProceso)
                    {
                        return "Ya tiene Competencias Concertadas";
                    }

                    sMsjResultado = PuntajeCompetencias(dCodEvaluacion,dCodEmpleado,dSecuencia, dCodAtributoTipo,dCodAtributo,dPuntaje,dCalificacion);
                    if (sMsjResultado != "") return sMsjResultado;
                    
                    // The start date of this employee evaluation is passed to
                    // CalificacionesAnteriores; any positive count of earlier evaluations without
                    // grades blocks the insert.
                    string sFechaInicio = evaluacionEmpleadoBd.GetFechaIni(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    
                    if (evaluacionEmpleadoElementoBd.CalificacionesAnteriores(dCodEvaluacion, dCodEmpleado, sFechaInicio) > 0)
                    {
                        return "Existen evaluaciones anteriores sin calificacion";
                    }
                    // Weighted result = puntaje × grade / 100, rounded to 2 decimals: puntaje 40
                    // and grade 85 give 34.00, and no grade gives 0. decimal.Round rounds halves
                    // to even, so 12.345 becomes 12.34.
                    decimal resultado = decimal.Round((dPuntaje * dCalificacion) / 100, 2);

                    // ActualizacionAutomatica below then writes the attribute's accumulated
                    // puntaje and grade after this row and the element row exist.
                    evaluacionEmpleadoAtributoBD.Insertar(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo, dCodAtributoTipo, 0,0);
                    // Both inserts come before ActualizacionAutomatica and
                    // CalcularResultadosEvaluacion2, so those recalculations run after this
                    // element is stored.
                    evaluacionEmpleadoElementoBd.Insertar(1, sElemento, dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo, " ", dFechaLimite, sCriterios, sEvidencias, dPuntaje, dCalificacion, "CM", resultado);

                    ActualizacionAutomatica(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo, dCodAtributoTipo);
                    using (EvaluarPrc evaluarPrc = new EvaluarPrc(Motor))
                    {
                        // Recomputes the whole evaluation's results after the attribute's
                        // accumulated values have been refreshed.
                        evaluarPrc.CalcularResultadosEvaluacion2(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    }

                    return "";

                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }    
            
        }

        /// <summary>
        /// Returns true when the attribute of the given type is set up for the employee's cargo. It
        /// reads the employee's cargo-empresa code for the evaluation, derives the cargo code from
        /// it, then passes both codes to ExisteCompetenciaEmpleadoCargueMasivo.
        /// </summary>
        private bool CargaAtributosPorCargo(decimal dCodEmpleado, decimal dCodEvaluacion, decimal dCodAtributoTipo, decimal dCodAtributo)
        {
            string CodCargoEmpresa = "";
            string CodCargo = "";
            using (EvaluacionEmpleado2BD evaluacionEmpleado2BD = new EvaluacionEmpleado2BD(Motor))
            {
                CodCargoEmpresa = evaluacionEmpleado2BD.LeeCodCargoEmpresa(dCodEmpleado, dCodEvaluacion);
                CodCargo = evaluacionEmpleado2BD.LeeCodCargo(CodCargoEmpresa);
            }
            using (EvaluacionEmpleadoAtributoBD evaluacionEmpleadoAtributoBD = new EvaluacionEmpleadoAtributoBD(Motor))
            {
                return evaluacionEmpleadoAtributoBD.ExisteCompetenciaEmpleadoCargueMasivo(dCodAtributoTipo, CodCargo, CodCargoEmpresa, dCodAtributo);
            }
            
        }
        /// <summary>
        /// Checks in a fixed order and returns the first failure: element text (reported as
        /// Contribución), a date Validar.EsFecha accepts, criterios, evidencias, then a numeric
        /// puntaje. Returns "" when all checks pass.
        /// </summary>
        public string DatosCompetencias(string Elemento, string FechaLimite, string Criterios, string Evidencias, string Puntaje)
        {
            try
            {
                if (Elemento != "")
                {
                    if (FechaLimite != "" && Validar.EsFecha(FechaLimite))
                    {
                        if (Criterios != "")
                        {
                            if (Evidencias != "")
                            {
                                if (Puntaje != "" && Validar.EsNumero(Puntaje)) return "";
                                return "El puntaje no es valido";
                            }
                            return "El campo de Evidencias es requerido";
                        }
                        return "El campo de Criterios es requerido";
                    }
                    return "La fecha Limite no es valida";
                }
                return "El campo de Contribución es requerido";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Checks a competencia puntaje against its group cap. The puntaje must be above 0 and at
        /// most 100, and the group limit minus (points already used + this puntaje) must not go
        /// below zero. A grade of 0 is accepted; a non-zero grade must lie between 0 and 100.
        /// </summary>
        public string PuntajeCompetencias(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributoTipo, decimal CodAtributo, decimal Puntaje, decimal Calificacion)
        {
            try
            {
                decimal PuntajeTotal;
                decimal PuntajeTotalTipo;
                decimal PuntajeTotalGrupo;
                decimal PuntajeDisponibleTipo;
                decimal PuntajeLimiteGrupo;
                decimal CodigoAtributoGrupo;
                decimal CodEvalTipo;
                using (EvaluacionBD evaluacionBD = new EvaluacionBD(Motor))
                using (EvaluacionEmpleadoElementoBD evaluacionEmpleadoElementoBD = new EvaluacionEmpleadoElementoBD(Motor))
                {
                    // Evaluation type 3 counts points already used per attribute type; every other
                    // type counts them per attribute group. The rest of both branches is the same.
                    CodEvalTipo = evaluacionBD.ObtieneTipoEvaluacion(CodEvaluacion);

                    if (CodEvalTipo == 3)
                    {
                        // PuntajeTotalTipo is 0, so the cap test reduces to limit - (used +
                        // puntaje) < 0.
                        PuntajeTotal = Puntaje;
                        PuntajeTotalTipo = 0;
                        CodigoAtributoGrupo = evaluacionEmpleadoElementoBD.GetCodigoAtributoGrupo(CodAtributo);
                        PuntajeLimiteGrupo = evaluacionEmpleadoElementoBD.PuntajeLimiteGrupo(CodigoAtributoGrupo);
                        PuntajeTotalGrupo = evaluacionEmpleadoElementoBD.PuntajeTotalXAtributoTipo(CodEvaluacion, CodEmpleado, Secuencia, CodAtributoTipo);
                        if (PuntajeTotal != 0)
                        {
                            if (PuntajeTotal < 0 || PuntajeTotal > 100)
                                return "El Valor del Puntaje debe estar entre 1 y 100.";

                            // Example: group limit 100, 70 already used, puntaje 40 gives 100 -
                            // (70 + 40) = -10, so the line fails and the message reports a
                            // remaining cap of 30.
                            if ((PuntajeLimiteGrupo - (PuntajeTotalGrupo - PuntajeTotalTipo + PuntajeTotal)) < 0)
                                return "El Valor del Puntaje excede el tope de (" + (PuntajeLimiteGrupo - (PuntajeTotalGrupo - PuntajeTotalTipo)).ToString() + ") Permitido para la Competencia";
                        }
                        else
                            return "El puntaje debe ser Mayor a Cero";

                        // A grade of 0, which includes no grade given, passes.
                        if (Calificacion != 0)
                        {
                            if (Calificacion < 0 || Calificacion > 100)
                                return "El Valor de la Calificacion debe estar entre 1 y 100";
                            else
                                return "";
                        }
                        else
                            return "";
                    }
                    else
                    {
                        PuntajeTotal = Puntaje;
                        PuntajeTotalTipo = 0;
                        CodigoAtributoGrupo = evaluacionEmpleadoElementoBD.GetCodigoAtributoGrupo(CodAtributo);
                        PuntajeLimiteGrupo = evaluacionEmpleadoElementoBD.PuntajeLimiteGrupo(CodigoAtributoGrupo);
                        // Used points are summed over the attribute's group here, not over its
                        // type.
                        PuntajeTotalGrupo = evaluacionEmpleadoElementoBD.PuntajeTotalXAtributoGrupo(CodEvaluacion, CodEmpleado, Secuencia, CodigoAtributoGrupo);
                        if (PuntajeTotal != 0)
                        {
                            if (PuntajeTotal < 0 || PuntajeTotal > 100)
                                return "El Valor del Puntaje debe estar entre 1 y 100.";

                            if ((PuntajeLimiteGrupo - (PuntajeTotalGrupo - PuntajeTotalTipo + PuntajeTotal)) < 0)
                                return "El Valor del Puntaje excede el tope de (" + (PuntajeLimiteGrupo - (PuntajeTotalGrupo - PuntajeTotalTipo)).ToString() + ") Permitido para la Competencia";
                        }
                        else
                            return "El puntaje debe ser Mayor a Cero";

                        if (Calificacion != 0)
                        {
                            if (Calificacion < 0 || Calificacion > 100)
                                return "El Valor de la Calificacion debe estar entre 1 y 100";
                            else
                                return "";
                        }
                        else
                            return "";
                    }  
                }               
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Grades an existing competencia element on an update line, with field 7 as the attribute,
        /// field 9 as the element code and field 11 as a grade from 0 to 100. It writes the grade
        /// and weighted result, then refreshes the accumulated attribute values and the
        /// evaluation's results, as the insert path does.
        /// </summary>
        public string ValidaCalificacionCompetencias(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, string sDato7, string sDato9, string sDato11)
        {
            try {
                decimal dCodAtributo = 0;
                decimal dCodElemento = 0;
                decimal dPuntaje = 0;
                decimal dCodAtributoTipo = 0;
                decimal dCalificacion = 0;
                DateTime dFechaFinTentativa = DateTime.Now;
                #region Capturo y Valido lo del Atributo
                if ((sDato7 == "") || (!Validar.EsNumero(sDato7)))
                {
                    return "El Codigo de Tipo de Atributo No es valido";
                }
                // Only the attribute's existence is checked here; the caller's
                // ConsultarCompetencia check on the same field 7 already required it to be
                // registered for this employee.
                if (!(bdEECargueMasivo.ExisteAtributo(decimal.Parse(sDato7))))
                {
                    return "El Atributo No Existe";
                }                
                dCodAtributo = decimal.Parse(sDato7);        
                #endregion                
                #region Capturo y Valido lo del Elemento
                if ((sDato9 == "") || (!Validar.EsNumero(sDato9)))
                {
                    return "El Codigo de Elemento No es valido";
                }
                dCodElemento = decimal.Parse(sDato9);          
                #endregion
                // Puntaje and attribute type come from the stored element and attribute, not from
                // the file; the type is passed to ActualizacionAutomatica.
                dPuntaje = bdEECargueMasivo.GetPuntajeCompetencia(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo, dCodElemento);
                dCodAtributoTipo = bdEECargueMasivo.GetCodAtributoTipoCompetencia(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo);
                if ((sDato11 != "") && (Validar.EsNumero(sDato11)))
                {
                    // Unlike the compromiso update, a grade of 0 is accepted here.
                    if ((decimal.Parse(sDato11) < 0) || (decimal.Parse(sDato11) > 100)) return "El Valor de la Calificacion debe estar entre 1 y 100";
                        dCalificacion = decimal.Parse(sDato11);
                }
                else
                {
                    return "La Calificacion No es Valida.";                
                }
                if (!(bdEECargueMasivo.ExisteEvaluacionEmpleadoCompetencia(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo, dCodElemento)))
                {
                    return "No Existe la Competencia";
                }
                // Same weighting as at insert: puntaje 50 and grade 90 give 45.00.
                decimal resultado = decimal.Round((dPuntaje * dCalificacion) / 100, 2);
                bdEECargueMasivo.ActualizarCalCompetencias(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo, dCodElemento, dCalificacion, resultado);
                ActualizacionAutomatica(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo, dCodAtributoTipo);
                using (EvaluarPrc evaluarPrc = new EvaluarPrc(Motor))
                {
                    evaluarPrc.CalcularResultadosEvaluacion2(dCodEvaluacion, dCodEmpleado, dSecuencia);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Returns the compromiso text. A non-empty Compromiso is cut to its first 49 characters,
        /// so a 60-character goal keeps 49. An empty one is replaced by the attribute's
        /// description, or by "ERROR" when that description is empty.
        /// </summary>
        public string Get_Compromiso(decimal CodAtributo, string Compromiso)
        {
            if (Compromiso != "")
            {
                if (Compromiso.Length > 49)
                    return Compromiso.Substring(0, 49);
                else
                    return Compromiso;
            }
            else
            {
                string CompromisoEmp;
                // BuscarDescripcionAtributo is used through its BuscarDescripcion type to read
                // Valor for the attribute code given as text.
                using (BuscarDescripcionAtributo BAtributo = new BuscarDescripcionAtributo(Motor))
                    CompromisoEmp = ((BuscarDescripcion)BAtributo).Valor(CodAtributo.ToString());
                if (CompromisoEmp == "")
                    return "ERROR";
                else
                    return CompromisoEmp;
            }
        }
        /// <summary>
        /// Reads the attribute's accumulated puntaje and grade for this employee evaluation and
        /// writes both back through ActualizaValoresUnidad. Callers run it after storing or grading
        /// an element, so the sums include that element.
        /// </summary>
        private void ActualizacionAutomatica(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo, decimal CodAtributoTipo)
        {
            decimal PuntajeAcumulado;
            decimal CalificacionAcumulada;
            using (EvaluacionEmpleadoElementoBD EvaluacionEmpleadoElementoBD = new EvaluacionEmpleadoElementoBD(Motor))
            {
                PuntajeAcumulado = EvaluacionEmpleadoElementoBD.PuntajeAcumulado(CodEvaluacion, CodEmpleado, Secuencia, CodAtributo);
                CalificacionAcumulada = EvaluacionEmpleadoElementoBD.CalificacionAcumulada(CodEvaluacion, CodEmpleado, Secuencia, CodAtributo);
                EvaluacionEmpleadoElementoBD.ActualizaValoresUnidad(CodEvaluacion, CodEmpleado, Secuencia, CodAtributo, CodAtributoTipo, PuntajeAcumulado, CalificacionAcumulada);
            }
        }
    }
}
