/*
 * Produces a semicolon-delimited flat file of employees' academic records for a year, month and
 * scheme group taken from a report request, and records progress on that request through
 * PeticionBD. Inicializar has to run first: it sets the request code and flags, creates bdPeticion
 * and deserializes the request XML that Ejecutar reads its three parameters from. Ejecutar picks
 * one of two detail queries, writes one header line from the request table, then one line per
 * detail row, and hands the row count to the file generator. The file is finished and stored only
 * when at least one detail row was written. Otherwise the request still ends in Terminado, or in
 * Error when anything throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class AcademicaArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Class name and namespace are captured once in the constructor. They are reused as the
        /// generator's file name and in error reports, and sModulo is derived from the namespace.
        /// </summary>
        string sNombreClase, sModulo, sEspacioNombres;
        /// <summary>
        /// Request being processed. It is set only by Inicializar and used in every state change
        /// and in the header query.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// bCterEspeciales turns on special-character replacement for each line. bArchivoBase is
        /// passed through to file setup and file insertion.
        /// </summary>
        bool bCterEspeciales, bArchivoBase;
        string sParamXML = "";
	    /// <summary>
	    /// Created only in Inicializar. If Ejecutar runs without it, the null oPeticionReporte
	    /// throws inside the try, and the catch block's own call on this null field then throws out
	    /// of Ejecutar.
	    /// </summary>
	    PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request. ResultadoParametro(0), (1) and (2) supply the year, month and
        /// scheme group as text.
        /// </summary>
        PeticionReporte oPeticionReporte;
        UtilHG Funcion;
        /// <summary>
        /// Only builds helpers and names. The request-specific state waits for Inicializar.
        /// </summary>
        public AcademicaArchivo(Motor MotorBD): base(MotorBD)
		{
            Funcion = new UtilHG();
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Takes the last two characters of the namespace as the module code, e.g.
            // "EvbeLio.Rpt.PP" gives "PP".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
		} 

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Cumulative query, used when the month is 1. It keeps every academic record whose grade
        /// date is on or before the first of January of iAnio, plus records with no grade date.
        /// Both parameters are created by name while the text is built and get their values
        /// afterwards.
        /// </summary>
        private void PrepararSentenciaPrincipal1(IDbCommand dcSel, int iAnio, int iEsquema)
        {

            // Gives midnight on the first day of the year. Day and month are both 01, so the
            // result does not depend on which of them the current culture reads first.
            DateTime dFechaCorte = DateTime.Parse("01/01/" + iAnio.ToString());

            // Column order matters, because Ejecutar reads columns 1 to 9 by position and
            // TipoDocumento by name. Only employees with a vinculaciondet row of tiporeg 2, whose
            // scheme belongs to the requested scheme group, are kept. City and department come
            // from company 1, not from the employee. The SBTEMAEDU subset row must match both the
            // modality and the study type.
            dcSel.CommandText = " select a.fechaini, c.coddepartamento, emp.codciudad, d.numdocumento, a.codareaconocimiento, ic.espublica instituciontipo, scd.codantecesor tipoestudio, a.codniveleducacion niveleducativo, a.actagrado, a.fechagrado , "
                + Motor.Sql.Owner() + @" AliasNumero_FRTH('R16606TIPODOC', d.codtipodocumento) as TipoDocumento
                from academica_tpp a, institucion_th b, ciudad_th c, empleado_tpp d, empresa_tpp emp, SUBCONJUNTODET_TH scd, institucionclase_tbs ic
                where a.codinstitucion=b.codinstitucion
                and emp.codciudad=c.codciudad
                and emp.codempresa = 1
                and a.codempleado=d.codempleado
                and scd.codpermitido = a.codmodalidadacademica
                and b.codinstitucionclase = ic.codinstitucionclase
                and scd.codsubconjunto = 'SBTEMAEDU'
                and scd.codantecesor = a.codtipoestudio
                and a.codempleado in (
                    select vd.codempleado from vinculaciondet_tpp vd
                    where vd.tiporeg = 2
                    AND EXISTS (
                          SELECT * FROM EsquemaGrupoDet_TCL eg
                          WHERE eg.CodEsquema = vd.CodEsquema
                               AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + @"
                        )
                )
                and ( a.fechagrado <= " + Motor.CrearParam(dcSel, "FechaCorte", DbType.DateTime, 0) + @" or a.fechagrado is null)";

            // Parameter names must match the ones given to CrearParam in the text above.
            Motor.ValorParam(dcSel, "Esquemas", iEsquema);
            Motor.ValorParam(dcSel, "FechaCorte", dFechaCorte);
        }

        /// <summary>
        /// Monthly query, used for any month other than 1. It has the same columns and joins as the
        /// cumulative query, but keeps only records whose grade date falls in exactly the requested
        /// year and month. Records with a null grade date drop out, because the equality tests
        /// cannot match them.
        /// </summary>
        private void PrepararSentenciaPrincipal2(IDbCommand dcSel, int iMes, int iAnio, int iEsquema)
        {
            dcSel.CommandText = " select a.fechaini, c.coddepartamento, emp.codciudad, d.numdocumento, a.codareaconocimiento, ic.espublica instituciontipo, scd.codantecesor tipoestudio, a.codniveleducacion niveleducativo, a.actagrado, a.fechagrado , "
                + Motor.Sql.Owner() + @" AliasNumero_FRTH('R16606TIPODOC', d.codtipodocumento) as TipoDocumento
                from academica_tpp a, institucion_th b, ciudad_th c, empleado_tpp d, empresa_tpp emp, SUBCONJUNTODET_TH scd, institucionclase_tbs ic
                where a.codinstitucion=b.codinstitucion
                and emp.codciudad = c.codciudad
                and emp.codempresa = 1
                and a.codempleado=d.codempleado
                and scd.codpermitido = a.codmodalidadacademica
                and b.codinstitucionclase = ic.codinstitucionclase
                and scd.codsubconjunto = 'SBTEMAEDU'
                and scd.codantecesor = a.codtipoestudio
                and "+Motor.Sql.Year("a.fechagrado")+@" = "+ Motor.CrearParam(dcSel, "Anio") + @"
                and "+Motor.Sql.Month("a.fechagrado")+@" = "+ Motor.CrearParam(dcSel, "Mes") + @"
                and a.codempleado in (
                    select vd.codempleado from vinculaciondet_tpp vd
                    where vd.tiporeg = 2
                    AND EXISTS (
                        SELECT * FROM EsquemaGrupoDet_TCL eg
                        WHERE eg.CodEsquema = vd.CodEsquema
                             AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + @"
                         )
                )";
            // Values are bound by name, so these calls need not follow the placeholder order.
            Motor.ValorParam(dcSel, "Mes", iMes);
            Motor.ValorParam(dcSel, "Anio", iAnio);
            Motor.ValorParam(dcSel, "Esquemas", iEsquema);
        }
        /// <summary>
        /// Order of steps: read the parameters, prepare the detail command, start the file
        /// generator, open the connection, write the header, stream the detail rows, report the
        /// count, then store the file and close the request.
        /// </summary>
        public void Ejecutar()
        {
            // Every field ends with this delimiter except the header's filler and the last detail
            // field, the grade date.
            string sdelimitador = ";";
            StringBuilder sPlano_Detalles;
            // Sequence returned by the header write. The detail writes neither read nor update it.
            long iSecuenciaArchivo = 0;

            IDbCommand cdCabecera;
            IDataReader drCabecera;

            IDbCommand dcSel;
            IDataReader drResultado;

            HerramientasReportes cArchivoPlanoWF = new HerramientasReportes(Motor);

            IDbConnection conn;
            // Counts detail rows, both for progress messages and for the count handed to
            // SobreEscribir.
            int iLineasDetalle = 0;

            int iAnio, iMes, iEsquema;

            UtilHG Util = new UtilHG();
            UtilRptBD UtilARP = new UtilRptBD(Motor);

            // conn and dcSel refer to the same objects as the using variables. The rest of the
            // method works through these aliases.
            using (IDbConnection dbConexion = conn = Motor.CrearConnection())
            {
                using (IDbCommand dcConsulta = dcSel = Motor.CrearCommand(conn))
                {
                    try
                    {
                        try
                        {
                            // Parameters are positional: 0 is the year, 1 the month and 2 the
                            // scheme group. Non-numeric text throws FormatException, which the
                            // generic catch turns into the Error state.
                            iAnio = int.Parse(oPeticionReporte.ResultadoParametro(0).ToString());
                            iMes = int.Parse(oPeticionReporte.ResultadoParametro(1).ToString());
                            iEsquema = int.Parse(oPeticionReporte.ResultadoParametro(2).ToString());

                            // Configuration entry 5009, defaulting to "0", is copied unchanged
                            // into the third field of every detail line.
                            string sTipoEntidad = Motor.LeerConfiguracion(5009, "0");


                            // Month 1 selects the cumulative query. Any other value, including
                            // values outside 1 to 12, selects the month filter.
                            if (iMes == 1)
                                PrepararSentenciaPrincipal1(dcSel, iAnio, iEsquema);
                            else
                                PrepararSentenciaPrincipal2(dcSel, iMes, iAnio, iEsquema);

                            cArchivoPlanoWF.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                            // Opened only after the detail command is prepared. The header command
                            // and dcSel both run on this connection.
                            conn.Open();
                            using (IDbCommand dcCabecerasSel = cdCabecera = Motor.CrearCommand())
                            {
                                sPlano_Detalles = new StringBuilder();
                                // Returns the name of company 1, the request code, and the request
                                // date as DDMMYYYY text. The request code is concatenated into the
                                // SQL, not bound.
                                cdCabecera.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, " +
                                                        @"
                        pet.codpeticion, 
                        to_char(pet.fecha,'DDMMYYYY') 
                        from peticion_th pet
                        where pet.codpeticion = " + CodPeticion.ToString() + "and rownum = 1 group by pet.codpeticion, pet.fecha";
                                // The header command was created without a connection, so it must
                                // be attached before it executes.
                                cdCabecera.Connection = conn;
                                using (drCabecera = cdCabecera.ExecuteReader())
                                {
                                    while (drCabecera.Read())
                                    {
                                        // Empties the builder, which is reused later for the
                                        // detail lines.
                                        sPlano_Detalles.Remove(0, sPlano_Detalles.Length);
                                        sPlano_Detalles.Append(drCabecera.GetValue(0) + sdelimitador);
                                        sPlano_Detalles.Append(drCabecera.GetValue(1) + sdelimitador);
                                        sPlano_Detalles.Append(drCabecera.GetValue(2) + sdelimitador);
                                        // The header ends with a filler built by LPad from '|'
                                        // with length 6, instead of a delimited field.
                                        sPlano_Detalles.Append(Util.LPad("|", 6, '|'));
                                        if (bCterEspeciales == true)
                                            sPlano_Detalles = cArchivoPlanoWF.ReemplazarCaracteresEspeciales(sPlano_Detalles);
                                        // The reader's current row goes to the guide-node
                                        // generator before each write, here and in the detail
                                        // loop.
                                        cArchivoPlanoWF.GenerarNodoGuia(drCabecera);
                                        // Header lines are written with both flags set and the
                                        // running sequence. Detail lines pass false and 0.
                                        iSecuenciaArchivo = cArchivoPlanoWF.EscribirLinea(sPlano_Detalles, true, true, iSecuenciaArchivo);
                                    }
                                }
                            }
                            drResultado = Motor.EjecutarReader(dcSel);

                            while (drResultado.Read())
                            {

                                iLineasDetalle++;
                                // Progress is reported on the first row, then on rows 500, 1000,
                                // 1500 and so on.
                                if ((iLineasDetalle == 1) || (iLineasDetalle % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iLineasDetalle.ToString());

                                // Detail fields, in order: year; month left-padded with '0' to two
                                // digits (3 becomes "03"); entity type; department code padded to
                                // two digits; city code through Substr with -3; first letter of
                                // the document type; document number; mapped knowledge area;
                                // institution type; study type; mapped education level;
                                // certificate; grade date.
                                sPlano_Detalles.Clear();
                                sPlano_Detalles.Append(iAnio.ToString() + sdelimitador);
                                sPlano_Detalles.Append(Util.LPad(iMes.ToString(), 2, '0') + sdelimitador);
                                sPlano_Detalles.Append(sTipoEntidad + sdelimitador);
                                sPlano_Detalles.Append(Util.LPad(drResultado.GetValue(1).ToString(), 2, '0') + sdelimitador);
                                sPlano_Detalles.Append(Util.Substr(drResultado.GetValue(2).ToString(), -3) + sdelimitador);
                                // A null or empty document type makes Substring(0, 1) throw. That
                                // aborts the whole run and marks the request as Error.
                                sPlano_Detalles.Append(((IDataRecord)drResultado)["TipoDocumento"].ToString().Substring(0, 1) + sdelimitador);
                                sPlano_Detalles.Append(drResultado.GetValue(3) + sdelimitador);
                                sPlano_Detalles.Append(UtilARP.AliasNumero("AREACONOCIM", drResultado.GetValue(4).ToString(), "") + sdelimitador);
                                // Institution type "S" becomes 1. Anything else, null included,
                                // becomes 2.
                                if (drResultado.GetValue(5).ToString() == "S")
                                    sPlano_Detalles.Append("1" + sdelimitador);
                                else
                                    sPlano_Detalles.Append("2" + sdelimitador);
                                sPlano_Detalles.Append(
                                    (drResultado.GetValue(6).ToString() == "S" ? "3" :
                                    (drResultado.GetValue(6).ToString() == "B" ? "1" :
                                    (drResultado.GetValue(6).ToString() == "I" ? "2" : ""))) + sdelimitador);
                                sPlano_Detalles.Append(UtilARP.AliasNumero("NEDUAPROBADO", drResultado.GetValue(7).ToString(), "") + sdelimitador);
                                sPlano_Detalles.Append(drResultado.GetValue(8) + sdelimitador);
                                // A database null reads as an empty string and leaves the last
                                // field empty. Any other value is parsed with the current culture
                                // and rewritten as dd/MM/yyyy.
                                sPlano_Detalles.Append((drResultado.GetValue(9).ToString() == null || drResultado.GetValue(9).ToString() == "") ? "" :
                                    DateTime.Parse(drResultado.GetValue(9).ToString()).ToString("dd/MM/yyyy"));
                                // Replacement runs over the whole assembled line, delimiters
                                // included.
                                if (bCterEspeciales == true)
                                    sPlano_Detalles = cArchivoPlanoWF.ReemplazarCaracteresEspeciales(sPlano_Detalles);

                                cArchivoPlanoWF.GenerarNodoGuia(drResultado);
                                cArchivoPlanoWF.EscribirLinea(sPlano_Detalles, true, false, 0);
                            }
                            // Runs even with no detail rows, when the count is "000000". For
                            // example, 42 rows give "000042".
                            cArchivoPlanoWF.SobreEscribir(1, Util.LPad(iLineasDetalle.ToString(), 6, '0'));
                            // With no detail rows the file is neither finished nor stored, yet the
                            // request still moves to Terminado below.
                            if (iLineasDetalle > 0)
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                                cArchivoPlanoWF.TerminarGeneracionArchivo();
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                                cArchivoPlanoWF.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                            }
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                        catch (ApplicationException aex)
                        {
                            // Both handlers do the same thing. The request goes to Error with the
                            // text EventoCatch builds from the exception, the module code and the
                            // full class name, and nothing is rethrown.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, aex, sModulo, sEspacioNombres + "." + sNombreClase));
                        }
                        catch (Exception ex)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                        }
                    }
                    finally
                    {
                        // Closes the connection if the failure came after it was opened. The using
                        // block disposes it in any case.
                        if (conn.State == ConnectionState.Open) conn.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Must be called before Ejecutar. The request is marked as starting before the XML is
        /// deserialized, so malformed XML throws out of here with the request already in Proceso.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }

    }
}
