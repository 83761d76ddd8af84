using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;


namespace EvbeLio.EO.Proceso
{
    /// <summary>
    /// Loads educational establishments from a delimited file attached to a request. Call
    /// Inicializar before Ejecutar; progress and the result report are recorded on the request.
    /// </summary>
    public class ImportarEstablecimientoEducativoPrc
    {
        private Motor motor;
        private string respuesta;
        private string separador;
        private string accion;
        private string archivoDescargado;
        private long codArchivo;
        private long peticion;
        private EstablecimientoEducativoPrc prcEstablecimientoEducativo;


        public ImportarEstablecimientoEducativoPrc(Motor Motor)
        {
            motor = Motor;
        }

        /// <summary>
        /// Puts the request in the queued state and downloads the stored file under "Archivos" in
        /// the application base directory. archivoDescargado keeps the path for
        /// EjecutarCargueMasivo.
        /// </summary>
        public void Inicializar(long codArchivo, string separador, long peticion, string accion)
        {
            this.codArchivo = codArchivo;
            this.separador = separador;
            this.peticion = peticion;
            this.accion = accion;

            using (PeticionBD peticionBD = new PeticionBD(motor))
                peticionBD.CambiarEstado(peticion, enumPeticionEstado.Inicial, "Iniciando...");

            string Directorio = AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.DirectorySeparatorChar.ToString() + "Archivos" + System.IO.Path.DirectorySeparatorChar.ToString();

            using (ArchivoBD archivoBD = new ArchivoBD(motor))
                archivoDescargado = archivoBD.DescargarArchivoDisco(codArchivo, Directorio);
        }


        /// <summary>
        /// The closing audit trail is written only if the load returns normally; an exception
        /// leaves only the opening one.
        /// </summary>
        public void Ejecutar()
        {
            string cad;
            cad = string.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}", peticion, "IMPARCHIVO", "Establecimiento Educativo");
            motor.Auditoria.Pista("IMP", "Importacion", "E", cad);
            EjecutarCargueMasivo();
            cad = string.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}", peticion, "IMPARCHIVO", "Establecimiento Educativo");
            motor.Auditoria.Pista("IMP", "Importacion", "E", cad);
        }

        /// <summary>
        /// Writes one report line per processed line plus a summary, then stores the report as a
        /// TXT file on the request. A failed line is counted as rejected and the load continues.
        /// </summary>
        private void EjecutarCargueMasivo()
        {
            System.IO.FileStream fsPrueba;
            System.IO.MemoryStream sArchivoProc = null;
            System.IO.StreamReader sr;
            System.IO.StreamWriter swArchivoProc;

            int i = 0;
            int ierrocont = 0;
            int iAceptados = 0;

            fsPrueba = System.IO.File.OpenRead(archivoDescargado);
            sArchivoProc = new System.IO.MemoryStream();
            swArchivoProc = new System.IO.StreamWriter(sArchivoProc);
            sr = new System.IO.StreamReader(fsPrueba);

            // One instance is shared by every line and disposed after the loop.
            prcEstablecimientoEducativo = new EstablecimientoEducativoPrc(motor);
            while (sr.Peek() > -1)
            {
                string linea = sr.ReadLine();
                // Lines of zero or one character are skipped entirely: they are not numbered,
                // reported or counted.
                if (linea.Length > 1)
                {
                    string Cad = "";
                    // Cleared for each line so a message from the previous line never reaches this
                    // line's report entry.
                    respuesta = "";
                    i++;
                    if (linea != "")
                    {
                        // The request status is updated once per processed line, which costs one
                        // database call each.
                        using (var peticionBD = new PeticionBD(motor))
                            peticionBD.CambiarEstado(peticion, enumPeticionEstado.Inicial, "Procesando Línea:" + i.ToString());

                        if (ProcesarLinea(linea, Decimal.Parse(i.ToString())) == true)
                        {
                            Cad = "Línea " + i + ": " + (!string.IsNullOrWhiteSpace(respuesta) ? respuesta : "Insertado");
                            swArchivoProc.WriteLine(Cad);
                            iAceptados++;
                        }
                        else
                        {
                            Cad = "Línea " + i + ": " + (!string.IsNullOrWhiteSpace(respuesta) ? respuesta : "Insertado");
                            swArchivoProc.WriteLine(Cad);
                            ierrocont++;
                        }
                    }
                    else
                    {
                        Cad = "Línea " + i + ": no contiene datos";
                        swArchivoProc.WriteLine(Cad);
                        ierrocont++;
                    }
                }
            }
            sr.Close();

            prcEstablecimientoEducativo.Dispose();
            prcEstablecimientoEducativo = null;
            // Procesados always equals Aceptados plus Rechazados, for example 10 = 7 + 3.
            string CadFin = "Registros Procesados: " + i + " Aceptados: " + iAceptados + " Rechazados: " + ierrocont;
            swArchivoProc.WriteLine(CadFin);
            // The flush must come before the length check and the upload; without it the text
            // still sits in the writer buffer and the memory stream is short or empty.
            swArchivoProc.Flush();

            using (var peticionBD = new PeticionBD(motor))
            {
                if (sArchivoProc.Length != 0)
                {
                    peticionBD.CambiarEstado(peticion, enumPeticionEstado.Inicial, "Insertando Archivo");
                    using (var prcHerramientasReportes = new EVROLIN.HG.Proceso.HerramientasReportes(motor))
                    {
                        prcHerramientasReportes.InsertarArchivo(peticion, sArchivoProc, "TXT");
                    }
                    peticionBD.CambiarEstado(peticion, enumPeticionEstado.Terminado, "Archivo Procesado");
                }
                else
                    peticionBD.CambiarEstado(peticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");
            }
            // Closing the writer also closes the memory stream, so this must stay after
            // InsertarArchivo.
            swArchivoProc.Close();
            fsPrueba.Close();
        }

        /// <summary>
        /// Returns true when the line was applied, or false with the reason in respuesta. Any
        /// exception, including the ApplicationExceptions thrown for bad fields, is caught and
        /// becomes a rejection carrying its message.
        /// </summary>
        private bool ProcesarLinea(string linea, Decimal dLinea)
        {
            string sAccion, sdependencia, sCodEstablecimiento, sDane, sClasificacion, sAreaMetropolitana,
                 sIdSubvencionado, sCentroPilotos, sModalidadT,
                 Esp, Msupe, iNumSedes, sValorGrupo;
            decimal niCapital, nJornada;
            DateTime dfechainicio, dfechafin;

            string sCategoria = string.Empty;
            object xnJornada = DBNull.Value;
            object xdfechainicio = DBNull.Value;
            object xdfechafin = DBNull.Value;
            string cemail = string.Empty;
            string cWeb = string.Empty;

            try
            {
                // Every character of separador is a separator on its own, so ";|" splits on either
                // character.
                string[] arrFila = linea.Split(separador.ToCharArray());

                // This is the upper bound, not the count: 19 means exactly 20 fields, indexes 0 to
                // 19.
                int icolumnas = arrFila.GetUpperBound(0);

                //***Validacion Numero de Columnas
                string Accion = arrFila[0].ToString();
                // The comparison is case-sensitive, so "i" or "u" is rejected.
                if (!string.IsNullOrWhiteSpace(Accion) && (Accion.Equals("I") || Accion.Equals("U")))
                    sAccion = Accion;
                else
                {
                    respuesta = "La acción indicada no es válida, deber ser 'I': para insertar o 'U': para actualizar";
                    return false;
                }

                switch (sAccion)
                {
                    case "I":
                        if (icolumnas != 19)
                        {
                            respuesta = "La linea del archivo no tiene los campos requeridos";
                            return false;
                        }
                        break;
                    case "U":
                        if (icolumnas != 19)
                        {
                            respuesta = "La línea del archivo no tiene los campos requeridos";
                            return false;
                        }
                        break;
                    default:
                        respuesta = "El caso (I o U) no es válido, consulte a su proveedor";
                        return false;
                }

                //***Fin Validacion Numero de Columnas
                if (sAccion.Equals("I"))
                {
                    sdependencia = arrFila[1].ToString().Trim();
                    if (string.IsNullOrWhiteSpace(sdependencia))
                    {
                        respuesta = "La Dependencia no es válida";
                        return false;
                    }

                    using (var prcDependencia = new EvbeLio.EO.BD.DependenciaBD(motor))
                    {
                        // A true result from ValidaDependencia rejects the line as an unknown
                        // dependency.
                        if (prcDependencia.ValidaDependencia(sdependencia))
                        {
                            respuesta = "La Dependencia no existe";
                            return false;
                        }
                    }

                    using (var prcEstablecimiento = new EvbeLio.EO.BD.EstablecimientoEducativoBD(motor))
                    {
                        // An insert requires that the dependency has no establishment yet; any
                        // non-blank result means one already exists.
                        if (!string.IsNullOrWhiteSpace(prcEstablecimiento.ValidaEstablecimiento(sdependencia)))
                        {
                            respuesta = "El Establecimiento ya existe";
                            return false;
                        }
                    }

                    sCodEstablecimiento = arrFila[2].ToString().Trim();
                    sDane = arrFila[3].ToString().Trim();
                    sClasificacion = arrFila[4].ToString().Trim();
                    // An empty or non-numeric column 5 makes Decimal.Parse throw, which rejects
                    // the line. Parsing follows the current culture.
                    niCapital = arrFila[5].ToString().Trim() != null ? Decimal.Parse(arrFila[5].ToString().Trim()) : 0;
                    sAreaMetropolitana = arrFila[6].ToString().Trim();
                    sIdSubvencionado = arrFila[7].ToString().Trim();
                    Esp = arrFila[10].ToString().Trim();
                    Msupe = arrFila[11].ToString().Trim();
                    if (arrFila[12].ToString().Trim() != "")
                    {
                        // An insert requires a numeric jornada, while an update takes column 12 as
                        // text and allows it to be blank.
                        nJornada = Decimal.Parse(arrFila[12].ToString().Trim());
                    }
                    else
                        throw new ApplicationException("No se Ingreso un Numero de Jornada");
                    iNumSedes = arrFila[13].ToString().Trim();
                    sModalidadT = arrFila[14].ToString().Trim();
                    sCentroPilotos = arrFila[15].ToString().Trim();
                    sValorGrupo = arrFila[17].ToString().Trim();
                    if (arrFila[18].ToString().Trim() != "")
                    {
                        cemail = arrFila[18].ToString().Trim();
                        bool correo = System.Text.RegularExpressions.Regex.IsMatch(cemail, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
                        if (!correo)
                        {
                            throw new ApplicationException("El Email ingresado NO es valido.");
                        }
                    }
                    if (arrFila[19].ToString().Trim() != "")
                    {
                        cWeb = arrFila[19].ToString().Trim();
                        bool Web = System.Text.RegularExpressions.Regex.IsMatch(cWeb, @"^([\w\-]+\.)+[\w\-]+(\/[\w\-._~:/?#[\]@!$&'()*+,;=]*)?$");
                        if (!Web)
                        {
                            throw new ApplicationException("La Direccion Web ingresada NO es valido.");
                        }
                    }
                    // With "S" in column 17, the start date (8), end date (9) and category (16)
                    // become mandatory, and a value group is inserted after the establishment.
                    if (sValorGrupo == "S")
                    {
                        // A column 2 value of "I" cannot be combined with "S".
                        if (sCodEstablecimiento == "I")
                        {
                            throw new ApplicationException("Zona de Dificil Acceso no es valida para el tipo depndencia I");
                        }
                        if (arrFila[8].ToString().Trim() != "")
                        {
                            dfechainicio = ConvertirFecha(arrFila[8].ToString().Trim(), "");
                            // ConvertirFecha returns 1900-01-01 on failure, so a year of 1900 or
                            // earlier marks an unreadable date. The message thrown here replaces
                            // the one it set.
                            if (dfechainicio.Year <= 1900)
                                throw new ApplicationException("No se Ingreso una Fecha Inicial");
                        }
                        else
                            throw new ApplicationException("No se Ingreso una Fecha Inicial");

                        if (arrFila[9].ToString().Trim() != "")
                        {
                            dfechafin = ConvertirFecha(arrFila[9].ToString().Trim(), "");
                            if (dfechafin.Year <= 1900)
                                throw new ApplicationException("No se Ingreso una Fecha Final");
                        }
                        else
                            throw new ApplicationException("No se Ingreso una Fecha Final");

                        if (arrFila[16].ToString().Trim() != "")
                        {
                            sCategoria = arrFila[16].ToString().Trim();
                        }
                        else
                            throw new ApplicationException("No se Ingreso la Categoria");

                        // The form is validated first, then the establishment is inserted, then
                        // its value group.
                        prcEstablecimientoEducativo.ValidaFormulario(sdependencia, sCodEstablecimiento, sDane, sClasificacion, niCapital, sAreaMetropolitana, sIdSubvencionado, Esp, Msupe, nJornada, iNumSedes, sModalidadT, sCentroPilotos,sValorGrupo, dfechainicio, dfechafin,sCategoria);
                        prcEstablecimientoEducativo.InsertarEstablecimiento(sdependencia, sCodEstablecimiento, sDane, sClasificacion, niCapital, sAreaMetropolitana, sIdSubvencionado, Esp, Msupe, nJornada, iNumSedes, sModalidadT, sCentroPilotos,sValorGrupo, dfechainicio, dfechafin,sCategoria,cemail,cWeb,0,0);
                        prcEstablecimientoEducativo.InsertarValorGrupo(sdependencia, dfechainicio, dfechafin, sCategoria);
                    }
                    else
                    {
                        prcEstablecimientoEducativo.ValidaFormulario(sdependencia, sCodEstablecimiento, sDane, sClasificacion, niCapital, sAreaMetropolitana, sIdSubvencionado, Esp, Msupe,nJornada,iNumSedes, sModalidadT, sCentroPilotos,sValorGrupo);
                        prcEstablecimientoEducativo.InsertarEstablecimiento(sdependencia, sCodEstablecimiento, sDane, sClasificacion, niCapital, sAreaMetropolitana, sIdSubvencionado, Esp, Msupe, nJornada, iNumSedes, sModalidadT, sCentroPilotos, sValorGrupo, cemail, cWeb,0,0);
                    }

                    if (sAccion.Equals("I", StringComparison.OrdinalIgnoreCase))
                        respuesta = "Registro importado";
                    else if (sAccion.Equals("U", StringComparison.OrdinalIgnoreCase))
                        respuesta = "Registro actualizado";

                    return true;
                }
                //***Fin Validaciones Insert
                #region Update
                //***Validacion Update
                sdependencia = arrFila[1].ToString().Trim();
                if (string.IsNullOrWhiteSpace(sdependencia))
                {
                    respuesta = "La Dependencia no es válida";
                    return false;
                }
                using (var prcDependencia = new EvbeLio.EO.BD.DependenciaBD(motor))
                {
                    if (prcDependencia.ValidaDependencia(sdependencia))
                    {
                        respuesta = "La Dependencia no existe";
                        return false;
                    }
                }

                using (var prcEstablecimiento = new EvbeLio.EO.BD.EstablecimientoEducativoBD(motor))
                {
                    if (string.IsNullOrWhiteSpace(prcEstablecimiento.ValidaEstablecimiento(sdependencia)))
                    {
                        respuesta = "El Establecimiento no existe";
                        return false;
                    }
                }
                sCodEstablecimiento = arrFila[2].ToString().Trim();
                sDane = arrFila[3].ToString().Trim();

                using (var prcEstablecimiento = new EvbeLio.EO.BD.EstablecimientoEducativoBD(motor))
                {
                    // When DANE is given, it must match an establishment of the dependency; a
                    // blank DANE skips this check.
                    if (sDane != "" && sdependencia != "")
                    {
                        if (prcEstablecimiento.ValidaEstablecimiento(sDane, sdependencia) == "")
                        {
                            respuesta = "Debe digitar un código de establecimiento Válido";
                            return false;
                        }
                    }
                }

                sClasificacion = arrFila[4].ToString().Trim();
                niCapital = arrFila[5].ToString().Trim() != null ? Decimal.Parse(arrFila[5].ToString().Trim()) : 0;
                sAreaMetropolitana = arrFila[6].ToString().Trim();
                sIdSubvencionado = arrFila[7].ToString().Trim();
                Esp = arrFila[10].ToString().Trim();
                Msupe = arrFila[11].ToString().Trim();
                xnJornada = arrFila[12].ToString().Trim();
                iNumSedes = arrFila[13].ToString().Trim();
                sModalidadT = arrFila[14].ToString().Trim();
                sCentroPilotos = arrFila[15].ToString().Trim();
                sValorGrupo = arrFila[17].ToString().Trim();
                if (arrFila[18].ToString().Trim() != "")
                {
                    cemail = arrFila[18].ToString().Trim();
                    bool correo = System.Text.RegularExpressions.Regex.IsMatch(cemail, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
                    if (!correo)
                    {
                        throw new ApplicationException("El Email ingresado NO es valido.");
                    }
                }
                if (arrFila[19].ToString().Trim() != "")
                {
                    cWeb = arrFila[19].ToString().Trim();
                    bool Web = System.Text.RegularExpressions.Regex.IsMatch(cWeb, @"^([\w\-]+\.)+[\w\-]+(\/[\w\-._~:/?#[\]@!$&'()*+,;=]*)?$");
                    if (!Web)
                    {
                        throw new ApplicationException("La Direccion Web ingresada NO es valido.");
                    }
                }
                string dificilAcceso=string.Empty;

                using(var prc=new EvbeLio.EO.BD.EstablecimientoEducativoBD(motor))
                {
                    // The stored DIFICILACCESO flag, not column 17, decides what an update may
                    // leave blank. With "N" the dates and category are required; otherwise they
                    // may be missing and stay DBNull.
                    dificilAcceso = prc.ObtenerCampo("DIFICILACCESO", sdependencia);
                }

                if (sValorGrupo == "S")
                {
                    if (sCodEstablecimiento == "I")
                    {
                        throw new ApplicationException("Zona de Dificil Acceso no es válida para el tipo dependencia I");
                    }
                    if (arrFila[8].ToString().Trim() != "")
                    {
                        dfechainicio = ConvertirFecha(arrFila[8].ToString().Trim(), "");

                        // An unreadable start date is treated the same as a missing one.
                        if (dfechainicio.Year > 1900)
                            xdfechainicio = dfechainicio;
                        else
                        {
                            if (dificilAcceso.Equals("N"))
                                throw new ApplicationException("No se ingreso una Fecha Inicial");
                        }
                    }
                    else
                    {
                        if (dificilAcceso.Equals("N"))
                            throw new ApplicationException("No se ingreso una Fecha Inicial");
                    }
                    if (arrFila[9].ToString().Trim() != "")
                    {
                        dfechafin = ConvertirFecha(arrFila[9].ToString().Trim(), "");
                        // An end date that is present but unreadable is rejected whatever the
                        // stored flag.
                        if (dfechafin.Year > 1900)
                            xdfechafin = dfechafin;
                        else
                            throw new ApplicationException("No se ingreso una Fecha Final");
                    }
                    else
                    {
                        if (dificilAcceso.Equals("N"))
                            throw new ApplicationException("No se ingreso una Fecha Final");
                    }
                    if (arrFila[16].ToString().Trim() != "")
                    {
                        sCategoria = arrFila[16].ToString().Trim();
                    }
                    else
                    {
                        if (dificilAcceso.Equals("N"))
                            throw new ApplicationException("No se ingreso la categoría");
                    }
                    prcEstablecimientoEducativo.ActualizarSoloValoresValidos(sdependencia, sCodEstablecimiento, sDane, sClasificacion, niCapital, sAreaMetropolitana, sIdSubvencionado, Esp, Msupe, xnJornada, iNumSedes, sModalidadT, sCentroPilotos,sValorGrupo, xdfechainicio, xdfechafin,sCategoria);

                    // Under a stored "N", both dates were set or the line already threw, so the
                    // DateTime casts hold.
                    if (dificilAcceso.Equals("N"))
                        prcEstablecimientoEducativo.InsertarValorGrupo(sdependencia, (DateTime)xdfechainicio, (DateTime)xdfechafin, sCategoria);
                    else if (dificilAcceso.Equals("S"))
                        prcEstablecimientoEducativo.ModificarValorGrupoSoloValoresValidos(sdependencia,xdfechainicio, xdfechafin, sCategoria);  
                }
                else
                {
                    // Dates are not read in this branch, so start and end go as DBNull. A stored
                    // "S" removes the value group, and a stored "N" modifies it.
                    prcEstablecimientoEducativo.ActualizarSoloValoresValidos(sdependencia, sCodEstablecimiento, sDane, sClasificacion, niCapital, sAreaMetropolitana, sIdSubvencionado, Esp, Msupe, xnJornada, iNumSedes, sModalidadT, sCentroPilotos, sValorGrupo, DBNull.Value, xdfechafin, sCategoria);
                    if (dificilAcceso.Equals("S"))
                        prcEstablecimientoEducativo.EliminarValorGrupo(sdependencia);
                    else if (dificilAcceso.Equals("N"))
                        prcEstablecimientoEducativo.ModificarValorGrupoSoloValoresValidos(sdependencia,DBNull.Value, xdfechafin, sCategoria);
                }

                if (sAccion.Equals("I", StringComparison.OrdinalIgnoreCase))
                    respuesta = "Registro importado";
                else if (sAccion.Equals("U", StringComparison.OrdinalIgnoreCase))
                    respuesta = "Registro actualizado";

                return true;
                //***Fin Validacion Update
                #endregion
            }
            catch (System.Exception eex)
            {
                respuesta = eex.Message;
                return false;
            }


        }


        /// <summary>
        /// Reads fixed positions dd?mm?yyyy with any separator character: "25/12/2020" gives day
        /// 25, month 12, year 2020. A string shorter than 10 characters, a non-numeric part or an
        /// impossible date returns 1900-01-01 and sets respuesta instead of throwing.
        /// </summary>
        public DateTime ConvertirFecha(string Dato, string Campo)
        {
            int iDia = 0;
            int iMes = 0;
            int iAgno = 0;

            try
            {
                if (Validar.EsNumero(Dato.Substring(0, 2))) iDia = int.Parse(Dato.Substring(0, 2));
                if (Validar.EsNumero(Dato.Substring(3, 2))) iMes = int.Parse(Dato.Substring(3, 2));
                if (Validar.EsNumero(Dato.Substring(6, 4))) iAgno = int.Parse(Dato.Substring(6, 4));
                DateTime dFecha = new DateTime(iAgno, iMes, iDia);

                return dFecha;
            }
            catch
            {
                respuesta = "La fecha de " + Campo + " no es válida";
                return new DateTime(1900, 1, 1);
            }

        }

    }
}
