/*
 * Builds a semicolon-separated flat file for one request. It writes a header line with the entity,
 * request code and request date, then one detail line per employee link in force at the month's
 * cut-off date, then one line per stored row of Anexo3AArchivo2_TPP for the same year and month.
 * Inicializar must run before Ejecutar, because it stores the request code, the parameter XML and
 * the flags that Ejecutar and ResultadoParametro read. Progress is reported through PeticionBD
 * state changes. Any exception ends the run by recording an Error state on the request.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Linq;

namespace EvbeLio.Rpt.PP {
    /// <summary>
    /// Report generator used through IArchivosPLanos. It is built with a Motor, then Inicializar
    /// stores the request data, then Ejecutar produces the file; ErrorControlado can add a message
    /// line in between.
    /// </summary>
    public class MENAnexo3Archivo2V3 : BaseBD, IArchivosPLanos {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block inside Ejecutar and checked again in its finally block, so
        /// it is only meaningful during a run.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and created again in Inicializar; every status change for the
        /// request goes through it.
        /// </summary>
        PeticionBD bdPeticion;

        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Stays 0 until Inicializar sets it, and it is concatenated into the header query and
        /// passed to every CambiarEstado call.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// bCterEspeciales decides whether each line goes through ReemplazarCaracteresEspeciales
        /// before being written; bArchivoBase is only passed on to the file start and file insert
        /// calls.
        /// </summary>
        bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Holds the raw parameter XML; ResultadoParametro parses it again on every call, so it
        /// must be set by Inicializar before Ejecutar asks for parameters.
        /// </summary>
        string sParamXML = "";

        public MENAnexo3Archivo2V3(Motor MotorBD)
            : base(MotorBD) {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is ignored; this overload only lets the run be started through a signature
        /// that passes one object.
        /// </summary>
        public void Ejecutar(object o) {
            Ejecutar();
        }

        /// <summary>
        /// 1.	Escribir linea de encabezado
        /// 2.	Escribir datos de los empleados
        /// </summary>
        public void Ejecutar() {
            string sSeccion = "MENAnexo3Archivo2", sTipoArchivo = "MENAnexo3Archivo2";
            string sSep = ";", sFormatoFecha = "dd/MM/yyyy";
            string registroCauce;
            decimal registros = 0;
            string codEmpleadoReemplazo;
            string ubicacionAdministrativo;
            string refNumVinculacion;
            string ciudadResidencia;
            string sSituacionLaboral;
            int año;
            int mes;
            string entidad;
            string codDane;
            string diasNoLaborados;
            string daneEstablecimiento;

            try {
                // The connection lives only for this block, and both detail commands reuse it.
                using (cnBD = Motor.CrearConnection()) {
                    cnBD.Open();
                    /// Inicializa el reporte
                    prcHerramientas.inicializarGeneracionArchivo(sSeccion, sTipoArchivo, bArchivoBase);

                    StringBuilder sbEnc = new StringBuilder();
                    long NumRegistro = 0;
                    using (IDbCommand cmdEnc = Motor.CrearCommand()) {
                        // Reads the name of company 1, the request code and the request date
                        // formatted as DDMMYYYY; rownum = 1 keeps at most one row, so the loop
                        // below writes at most one header line.
                        cmdEnc.CommandText =
                        @"select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, 
                        pet.codpeticion, 
                        to_char(pet.fecha,'DDMMYYYY') 
                        from peticion_th pet
                        where pet.codpeticion = " + CodPeticion.ToString() + "and rownum = 1 group by pet.codpeticion, pet.fecha";
                        cmdEnc.Connection = cnBD;

                        using (IDataReader drEnc = cmdEnc.ExecuteReader()) {
                            while (drEnc.Read()) {
                                // Clears the builder so each header row starts empty.
                                sbEnc.Remove(0, sbEnc.Length);
                                sbEnc.Append(drEnc.GetValue(0)?.ToString() + sSep);  //1.a.	ENTIDAD
                                sbEnc.Append(drEnc.GetValue(1)?.ToString() + sSep); //1.b.	CODIGO PROCESO
                                sbEnc.Append(drEnc.GetValue(2)?.ToString() + sSep);  //1.c.	FECHA GENERACION DE LA INFORMACION
                                // Closes the header with padding built by LPad from a single pipe
                                // to width 6, filled with pipes.
                                sbEnc.Append(Funcion.LPad("|", 6, '|'));
                                if (bCterEspeciales) sbEnc = prcHerramientas.ReemplazarCaracteresEspeciales(sbEnc);
                                // The guide node is generated from the current reader row before
                                // the line is written, the same order the detail loops follow.
                                prcHerramientas.GenerarNodoGuia(drEnc);
                                /// Escribe el encabezado del archivo
                                NumRegistro = prcHerramientas.EscribirLinea(sbEnc, true, true, NumRegistro);
                            }
                        }
                    }

                    /// Genera la seccion detalle del reporte
                    /// -------> Recorremos los empleados
                    año = int.Parse(this.ResultadoParametro(0).ToString()); //parametro 1
                    // Parameters 0 and 1 must hold integer text of a non-F type, because the
                    // value's ToString is passed to int.Parse and a DateTime result would not
                    // parse.
                    mes = int.Parse(this.ResultadoParametro(1).ToString()); //parametro 2
                    // The cut-off is the last day of the requested month: for mes 4 DaysInMonth
                    // gives 30, and for mes 2 in a non-leap year it gives 28.
                    DateTime fechaCorte = new DateTime(año, mes, DateTime.DaysInMonth(año, mes));
                    // These configuration reads supply fallback values. entidad is cut to 5
                    // characters when written, and codDane replaces blank or invalid contact
                    // fields.
                    entidad = Motor.LeerConfiguracion(5009, "0");
                    codDane = Motor.LeerConfiguracion(5036, "99");
                    // Although named diasNoLaborados, this value is bound to the Esquemas
                    // parameter of both detail queries and compared with CodEsquemaGrupo.
                    diasNoLaborados = Motor.LeerConfiguracion(5194, "1");

                    using (IDbCommand cmdDet = Motor.CrearCommand(cnBD)) {
                        // Selects the links of company 1 whose detail row covers the cut-off date.
                        // That means FechaIni on or before it and FechaFin on or after it, or an
                        // open end with estado 1, with TIPOREG 1 or 2 and an esquema in the
                        // configured group. When an employee has more than one link with estado 1,
                        // only the one with the latest FechaIngresoEmpresa is kept. Encargo
                        // columns replace the base cargo, grado, basico and dependencia when
                        // present; basico also falls back when the encargo value is 0.
                        cmdDet.CommandText = @"
                            SELECT 
                                 case when (select ee.codciudad from EstablecimientoEducativo_TEO ee where ee.CodDependencia = d2.CodDependencia) is null then ci.CodCiudad else (select ee.codciudad from EstablecimientoEducativo_TEO ee where ee.CodDependencia = d2.CodDependencia) end CodCiudad, 
                                 case when (select ee.codciudad from EstablecimientoEducativo_TEO ee where ee.CodDependencia = d2.CodDependencia) is null then ci.CodDepartamento else (select c.CodDepartamento from EstablecimientoEducativo_TEO ee  inner join Ciudad_th c on c.codciudad = ee.codciudad where ee.CodDependencia = d2.CodDependencia) end CodDepartamento, 
                                 case when (select ee.codciudad from EstablecimientoEducativo_TEO ee where ee.CodDependencia = d2.CodDependencia) is null then ep.OrdenTerritorial else null end OrdenTerritorial, 
                                 e.CodTipoDocumento, 
                                 e.NumDocumento, 
                                 e.FechaNacimiento, 
                                 e.Apellido1, 
                                 e.Apellido2, 
                                 e.Nombre1, 
                                 e.Nombre2, 
                                 e.Sexo, 
                                 e.movil, 
                                 e.telefono, 
                                 e.email, 
                                 e.direccion, 
                                 e.codestadocivil, 
                                 v.FechaIngresoEmpresa, 
                                 vd.CodArea, 
                                 vd.CodNivelContratacion, 
                                 vd.CodTurno, " + Motor.Sql.Owner() + @" (case when SituacionLaboralAusencias_FRSS(vd.numvinculacion," + Motor.CrearParam(cmdDet, "FechaCorte", DbType.Date, 0) + "," + Motor.NombreParam("FechaCorte") + ") = 0 then vd.codsituacionlaboral else SituacionLaboralAusencias_FRSS(vd.numvinculacion," + Motor.NombreParam("FechaCorte") + "," + Motor.NombreParam("FechaCorte") + ") end ) situacionlaboral,"+ @"
                                (select distinct(numdocumento) from vinculacion_tpp v inner join empleado_vipp e on e.codempleado = v.codempleado where v.numvinculacion = vd.refnumvinculacion) refnumvinculacion,  
                                d2.CodAlterno, 
                                c.CodCargoNivel, 
                                CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END CodCargoEmpresa, 
                                CASE WHEN vd.GradoEncargo IS NULL THEN vd.Grado ELSE vd.GradoEncargo END Grado, 
                                Case when vd.BasicoEncargo IS NULL OR vd.BasicoEncargo=0 THEN vd.Basico ELSE vd.BasicoEncargo end Basico, 
                                dt.Opciones, 
                                v.ContinuidadFecha, 
                                Case when vd.CodDependenciaencargo IS NULL  then vd.CodDependencia else Vd.CodDependenciaEncargo end CodDependencia, 
                                ObtenerValorInfoAdicional_FRCL ('DISCA', e.codempleado,vd.FechaIni,"+ Motor.NombreParam("FechaCorte") +@")AS InfoAdicional,
                                e.CodCiudadResidencia, 
                                vd.CodSituacionLaboral CodSituacionLaboralAux, " + Motor.Sql.SiNulo("nv.CodSituacionLaboral", "0") + @" CodSituacionLaboralNV, ep.CodCiudad  
                            FROM 
                                Ciudad_TH ci, 
                                Empresa_TPP ep, 
                                Empleado_TPP e, 
                                Vinculacion_TPP v 
                                LEFT JOIN NovVinculacion_TPP nv ON  nv.numvinculacion = v.numvinculacion 
                                                                    AND nv.FechaIni <= " + Motor.NombreParam("FechaCorte") + @"
                                                                    AND (nv.FechaFin >= " + Motor.NombreParam("FechaCorte") + @" OR nv.FechaFin IS NULL), 
                                VinculacionDet_TPP vd,
                                CargoEmpresa_TPP ce,
                                Cargo_TPP c,
                                Dependencia_TEO d,
                                DependenciaTipo_TEO dt,
                                DependenciaGobiernaXTipo_VREO dg
                                LEFT JOIN Dependencia_TEO d2
                                ON d2.CodDependencia = dg.CodDependenciaGobierna
                            WHERE
                            v.NumVinculacion = vd.NumVinculacion
                            AND v.FECHAINGRESOEMPRESA = (CASE WHEN (SELECT COUNT(1) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO = V.CODEMPLEADO AND V2.CODVINCULACIONESTADO = 1) > 1
                                                              THEN (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO = V.CODEMPLEADO AND V2.CODVINCULACIONESTADO = 1)
                                                              ELSE V.FECHAINGRESOEMPRESA 
                                                         END)
                            AND e.CodEmpleado = v.CodEmpleado
                            AND ce.CodCargoEmpresa = CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END
                            AND c.CodCargo = ce.CodCargo
                            AND d.CodDependencia = vd.CodDependencia
                            AND ci.CodCiudad = ep.CodCiudad
                            AND dg.CodDependencia = d.CodDependencia
                            AND dt.CodDependenciaTipo = d.CodDependenciaTipo
                            AND ep.CodEmpresa = 1
                            AND EXISTS (
                             SELECT 'X' FROM EsquemaGrupoDet_TCL eg
                             WHERE
                             eg.CodEsquema = vd.CodEsquema
                             AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdDet, "Esquemas") + @")
                            AND vd.FechaIni <= " + Motor.NombreParam("FechaCorte") + @"
                            AND (vd.FechaFin >= " + Motor.NombreParam("FechaCorte") + @" or (VD.FECHAFIN IS NULL AND V.CODVINCULACIONESTADO = 1))
                            and VD.TIPOREG in (1,2)";

                        // FechaCorte was created once by CrearParam inside the SQL and reused by
                        // name, so this single value feeds every date comparison and function call
                        // in the query.
                        Motor.ValorParam(cmdDet, "FechaCorte", fechaCorte);
                        Motor.ValorParam(cmdDet, "Esquemas", diasNoLaborados);

                        // Column order used below: 0-2 city, department and OrdenTerritorial; 3-15
                        // personal data; 16 FechaIngresoEmpresa; 17-20 area, nivel, turno and
                        // situacionlaboral; 21 refnumvinculacion; 22 CodAlterno; 23-26 cargo
                        // nivel, cargo, grado and basico; 27 Opciones; 29 CodDependencia; 30
                        // InfoAdicional; 31 residence city; 32-33 Aux and NV situation codes; 34
                        // company city.
                        using (IDataReader dr = cmdDet.ExecuteReader()) {
                            while (dr.Read()) {
                                registros++; //se llevan los registros para el encabezado
                                // Status is refreshed on the first row and then on every 500th row
                                // (500, 1000, …) to limit database writes.
                                if (registros == 1 || registros % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + registros.ToString());

                                // Takes column 1, the department code, and passes it to LPad with
                                // width 2 and fill '0'.
                                codEmpleadoReemplazo = Funcion.LPad(dr.GetValue(1).ToString(), 2, '0');
                                // Column 2 is null whenever the establishment city exists, so only
                                // company-level rows with OrdenTerritorial "D" take the last three
                                // characters of column 34; all others use column 0.
                                refNumVinculacion = dr.GetValue(2).ToString().Equals("D") ? Funcion.Substr(dr.GetValue(34).ToString(), -3) : Funcion.Substr(dr.GetValue(0).ToString(), -3);
                                ciudadResidencia = Funcion.LPad(dr.GetValue(31).ToString(), 5, '0');
                                // AliasNumero maps a database code to its alias under the given
                                // key, with the third argument as the fallback value.
                                string tipoDocumento = Util.AliasNumero("R16606TIPODOC", dr.GetValue(3).ToString(), "");
                                string numDocumento = Funcion.VerificarLength(dr.GetValue(4).ToString(), 12, "ERROR NumDocumento: " + dr.GetValue(4).ToString());
                                // A null birth date turns into an empty string, so DateTime.Parse
                                // throws and the whole run ends in the catch block.
                                string fechaNacimiento = DateTime.Parse(dr.GetValue(5).ToString()).ToString(sFormatoFecha);
                                string apellido1 = Funcion.Substr(dr.GetValue(6).ToString(), 50);
                                // A null second surname or second name is written as an empty
                                // field instead of going through Substr.
                                string apellido2 = dr.IsDBNull(7) ? "" : Funcion.Substr(dr.GetValue(7).ToString(), 50);
                                string nombre1 = Funcion.Substr(dr.GetValue(8).ToString(), 50);
                                string nombre2 = dr.IsDBNull(9) ? "" : Funcion.Substr(dr.GetValue(9).ToString(), 50);
                                string area = Util.AliasNumero("R166AREA", dr.GetValue(17).ToString(), "");
                                // The same nivel code in column 18 is mapped under two alias keys
                                // and fills two separate output fields.
                                string nivelContratacion2 = Util.AliasNumero("R166NIVELCONTRA2", dr.GetValue(18).ToString(), "");
                                string nivelContratacion3 = Util.AliasNumero("R166NIVELCONTRA3", dr.GetValue(18).ToString(), "");
                                string turno = Util.AliasNumero("R166TURNO", dr.GetValue(19).ToString(), "");
                                string situacionLaboral = Util.AliasNumero("R166SITUACIONLABORAL", dr.GetValue(20).ToString(), "5");
                                string estadoCivil = Util.AliasNumero("R166ESTADOCIVIL", dr.GetValue(15).ToString(), "0");
                                // Column 30 is InfoAdicional; "0" is replaced by codDane.
                                string municipioResidencia = dr.GetValue(30).ToString() == "0" ? codDane : dr.GetValue(30).ToString();
                                string fechaVinculacion;
                                if (dr.IsDBNull(16)) //7.	Fecha de Vinculación
                                    fechaVinculacion = DateTime.Parse(dr.GetValue(16).ToString()).ToString(sFormatoFecha);
                                else
                                    fechaVinculacion = DateTime.Parse(dr.GetValue(16).ToString()).ToString(sFormatoFecha);

                                // The first matching rule sets the situation. A commission alias
                                // on column 20 gives "3". The Aux or NV alias checks give "4". Bit
                                // 2 of Opciones gives "2": 6 & 2 is 2, while 5 & 2 is 0 and falls
                                // through. A CodAlterno other than "0" gives "1". Anything else
                                // gives "4".
                                if (Util.AliasNumero("R166ENCOMISION", dr.GetDecimal(20).ToString(), "0").Equals("1"))
                                    sSituacionLaboral = "3";
                                else
                                    if (Util.AliasNumero("R166SITLABVDUBIAD", dr["CodSituacionLaboralAux"].ToString(), "0").Equals("1"))
                                    sSituacionLaboral = "4";     // La ubicacion a la que se movio lo desvincula
                                else
                                    if (Util.AliasNumero("R166SITLABNVUBIAD", dr["CodSituacionLaboralNV"].ToString(), "0").Equals("1"))
                                    sSituacionLaboral = "4";     // La ubicacion a la que se movio lo desvincula
                                else
                                    if ((int.Parse(dr.GetDecimal(27).ToString()) & 2) == 2)
                                    sSituacionLaboral = "2";
                                else
                                    if (!Funcion.Nvl(dr, 22, "0").ToString().Equals("0"))
                                    sSituacionLaboral = "1";
                                else
                                    sSituacionLaboral = "4";

                                // Situations 1, 3 and 4 always use location "13"; only situation 2
                                // looks up the central location alias of the dependency in column
                                // 29.
                                if (sSituacionLaboral == "1" || sSituacionLaboral == "3" || sSituacionLaboral == "4")
                                    ubicacionAdministrativo = "13";
                                else
                                    ubicacionAdministrativo = Util.AliasNumero("R166UBICACIONCENTRAL", dr.GetValue(29).ToString(), "0");

                                // Only situation "1" carries CodAlterno as the establishment code,
                                // limited to 15 characters; every other situation writes "0".
                                if (sSituacionLaboral == "1")   //se pasa el codigo DANE del establecimiento educativo
                                    daneEstablecimiento = Funcion.VerificarLength(Funcion.Nvl(dr, 22, "0").ToString(), 15, "ERROR CodDANE: " + dr.GetValue(22)?.ToString());
                                else
                                    daneEstablecimiento = "0";
                                string nivelCargo = Util.AliasNumero("R16606NIVELCARGO", dr.GetValue(23).ToString(), "");
                                string basico = Funcion.VerificarLength(dr.GetValue(26).ToString(), 9, "ERROR Basico: " + dr.GetValue(20).ToString());
                                // Columns 24 and 25 are read with GetString, so the cargo and
                                // grado codes must come back as text.
                                string denominacion = Util.AliasNumero("ANEX3A2_HDENOMI", dr.GetString(24).ToString(), "");
                                string gradoCargo = Util.AliasNumero("ANEX3A2_HGRADOA", dr.GetString(25).ToString(), "");

                                StringBuilder sb1 = new StringBuilder();
                                sb1.Append(año.ToString() + sSep);
                                // Pads the month to two digits: 3 becomes "03", while 11 stays
                                // "11".
                                if (mes > 9)
                                    sb1.Append(mes.ToString() + sSep);
                                else
                                    sb1.Append("0" + mes.ToString() + sSep);
                                // Keeps at most the first 5 characters of the configured entity:
                                // "123456" becomes "12345".
                                sb1.Append((entidad.Length > 5 ? entidad.Substring(0, 5) : entidad) + sSep);
                                sb1.Append(codEmpleadoReemplazo + sSep);
                                sb1.Append(refNumVinculacion + sSep);
                                sb1.Append(tipoDocumento + sSep);
                                sb1.Append(numDocumento + sSep);
                                sb1.Append(fechaNacimiento + sSep);
                                sb1.Append(apellido1 + sSep);
                                sb1.Append(apellido2 + sSep);
                                sb1.Append(nombre1 + sSep);
                                sb1.Append(nombre2 + sSep);
                                sb1.Append(dr.GetValue(10)?.ToString() + sSep);
                                // Blank or whitespace-only phone numbers are replaced by codDane
                                // through ValidarCasillasEnBlanco.
                                sb1.Append(ValidarCasillasEnBlanco(dr.GetValue(11).ToString(), codDane) + sSep);
                                sb1.Append(ValidarCasillasEnBlanco(dr.GetValue(12).ToString(), codDane) + sSep);
                                // The stored email is written only when it matches ValidarEmail;
                                // otherwise codDane takes its place.
                                sb1.Append((ValidarEmail(dr.GetValue(13).ToString()) ? dr.GetValue(13) : codDane)?.ToString() + sSep);
                                sb1.Append(dr.GetValue(14)?.ToString() + sSep);
                                sb1.Append(ciudadResidencia + sSep);
                                sb1.Append(estadoCivil + sSep);
                                sb1.Append(ValidarCasillasEnBlanco(municipioResidencia, codDane) + sSep);
                                sb1.Append(fechaVinculacion + sSep);
                                sb1.Append(area + sSep);
                                sb1.Append(nivelContratacion2 + sSep);
                                sb1.Append(nivelContratacion3 + sSep);
                                sb1.Append(turno + sSep);
                                // sSituacionLaboral is the computed code from the rule chain
                                // above, while the alias from column 20 is written separately
                                // further on.
                                sb1.Append(sSituacionLaboral + sSep);
                                sb1.Append(ubicacionAdministrativo + sSep);
                                sb1.Append(daneEstablecimiento + sSep);
                                sb1.Append(nivelCargo + sSep);
                                sb1.Append(denominacion + sSep);
                                sb1.Append(gradoCargo + sSep);
                                sb1.Append(situacionLaboral + sSep);

                                registroCauce = "0";
                                // Configuration 5033 is a comma list with spaces removed and is
                                // read again for each row; for example "3, 7" becomes ["3","7"].
                                string[] arrCauce = Motor.LeerConfiguracion(5033, "0").Replace(" ", string.Empty).Split(',');
                                // When the Aux situation code is in that list, column 21, the
                                // replacement document, is written unless it is null; otherwise
                                // the field is "0".
                                var condicion = arrCauce.Contains(dr["CodSituacionLaboralAux"].ToString());
                                if (condicion)
                                    registroCauce = dr.IsDBNull(21) ? "0" : dr.GetValue(21).ToString();
                                sb1.Append(registroCauce + sSep);
                                // basico is the last field, so it has no trailing separator.
                                sb1.Append(basico);

                                if (bCterEspeciales) sb1 = prcHerramientas.ReemplazarCaracteresEspeciales(sb1);
                                prcHerramientas.GenerarNodoGuia(dr);
                                // Detail lines are written with false and 0, unlike the header,
                                // and the returned value is not kept.
                                prcHerramientas.EscribirLinea(sb1, true, false, 0);
                            }
                        }
                    }

                    // Adds rows already stored in Anexo3AArchivo2_TPP. Their anio text
                    // concatenated with mes must equal the cut-off's yyyyMM, so a row matches only
                    // when mes is stored as two digits. Columns 32-34 carry the company's city,
                    // department and OrdenTerritorial.
                    using (IDbCommand cmdDet = Motor.CrearCommand(cnBD)) {
                        cmdDet.CommandText = @"SELECT  a.anio, a.mes, a.tipodocumento, a.numerodocumento, a.codesquema, a.fechanacimiento, a.primerapellido, a.segundoapellido, a.primernombre, a.segundonombre, a.genero, a.telefonocelular, a.telefonofijo, a.email, a.direccionresidencia, a.danemunicipioresidencia, a.estadocivil, a.discapacidad, a.fechavinculacion, a.fuenterecursos, a.tipovinculacion, a.carreraadministrativa, a.tiempoasignado, a.ubicacion, a.nivelcentralcargo, a.daneestablecimientoeducativo, a.niveljerarquico, a.codigodenominacion, a.grado, a.novedadadministrativa, a.cedulareemplazo, a.basico, c.codciudad, c.coddepartamento, e.ordenterritorial FROM Anexo3AArchivo2_TPP a, Empresa_TPP e INNER JOIN Ciudad_TH c ON e.codciudad = c.codciudad WHERE e.codempresa = 1 AND EXISTS (  SELECT 1 FROM EsquemaGrupoDet_TCL eg  WHERE eg.codesquema = a.codesquema  AND eg.codesquemagrupo = " + Motor.CrearParam(cmdDet, "Esquemas") + " ) AND " + Motor.Sql.ConvChar("a.anio") + " " + Motor.Sql.Concat() + " a.mes = " + fechaCorte.ToString("yyyyMM");
                        Motor.ValorParam(cmdDet, "Esquemas", diasNoLaborados);

                        using (IDataReader dr = cmdDet.ExecuteReader()) {
                            while (dr.Read()) {
                                // Keeps counting from the first detail section, so the progress
                                // messages and the final total cover both queries.
                                registros++; //se llevan los registros para el encabezado
                                if (registros == 1 || registros % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + registros.ToString());

                                // Applies the same department padding as the first section, here
                                // taken from column 33.
                                codEmpleadoReemplazo = Funcion.LPad(dr.GetDecimal(33).ToString(), 2, '0');
                                refNumVinculacion = dr.GetString(34).Equals("D") ? Funcion.Substr(dr.GetDecimal(32).ToString(), -3) : Funcion.Substr(dr.GetDecimal(32).ToString(), -3);

                                StringBuilder sb = new StringBuilder();
                                sb.Append(dr.GetDecimal(0).ToString() + sSep);
                                sb.Append(dr.GetString(1) + sSep);
                                sb.Append((entidad.Length > 5 ? entidad.Substring(0,5) : entidad) + sSep);
                                sb.Append(codEmpleadoReemplazo + sSep);
                                sb.Append(refNumVinculacion + sSep);
                                sb.Append(dr.GetDecimal(2).ToString() + sSep);
                                sb.Append(dr.GetDecimal(3).ToString() + sSep);
                                // ToShortDateString follows the current culture, so these dates
                                // can differ in format from the dd/MM/yyyy used in the first
                                // section.
                                sb.Append(dr.GetDateTime(5).ToShortDateString() + sSep);
                                sb.Append(dr.GetString(6) + sSep);
                                sb.Append(dr.GetValue(7).ToString() + sSep);
                                sb.Append(dr.GetString(8) + sSep);
                                sb.Append(dr.GetValue(9).ToString() + sSep);
                                sb.Append(dr.GetString(10) + sSep);
                                // Empty mobile, landline, email and disability values fall back to
                                // codDane; null columns produce an empty string through ToString
                                // and are replaced the same way.
                                sb.Append((!string.IsNullOrEmpty(dr.GetValue(11).ToString()) ? dr.GetValue(11).ToString() : codDane ) + sSep);
                                sb.Append((!string.IsNullOrEmpty(dr.GetValue(12).ToString()) ? dr.GetValue(12).ToString() : codDane) + sSep);
                                sb.Append((!string.IsNullOrEmpty(dr.GetValue(13).ToString()) ? dr.GetValue(13).ToString() : codDane) + sSep);
                                sb.Append(dr.GetString(14) + sSep);
                                sb.Append(dr.GetString(15) + sSep);
                                sb.Append(dr.GetDecimal(16).ToString() + sSep);
                                sb.Append((!string.IsNullOrEmpty(dr.GetValue(17).ToString()) ? dr.GetValue(17).ToString() : codDane) + sSep);
                                sb.Append(dr.GetDateTime(18).ToShortDateString() + sSep);
                                sb.Append(dr.GetDecimal(19).ToString() + sSep);
                                sb.Append(dr.GetDecimal(20).ToString() + sSep);
                                sb.Append(dr.GetDecimal(21).ToString() + sSep);
                                sb.Append(dr.GetDecimal(22).ToString() + sSep);
                                sb.Append(dr.GetDecimal(23).ToString() + sSep);
                                sb.Append(dr.GetDecimal(24).ToString() + sSep);
                                sb.Append(dr.GetDecimal(25).ToString() + sSep);
                                sb.Append(dr.GetDecimal(26).ToString() + sSep);
                                sb.Append(dr.GetString(27) + sSep);
                                sb.Append(dr.GetString(28) + sSep);
                                sb.Append(dr.GetDecimal(29).ToString() + sSep);
                                // An empty replacement document is written as "0", matching the
                                // default of the first section.
                                sb.Append((!string.IsNullOrEmpty(dr.GetValue(30).ToString()) ? dr.GetValue(30).ToString() : "0") + sSep);
                                sb.Append(dr.GetDecimal(31));

                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false, 0L);
                            }
                        }
                    }

                    // The zero-padded total of both sections is handed to SobreEscribir with
                    // position 1, after every line has been written.
                    prcHerramientas.SobreEscribir(1L, Funcion.LPad(registros.ToString(), 6, '0'));

                    // The file is finished and stored only when at least one detail row was
                    // written; with zero rows nothing is inserted.
                    if (registros > 0) {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }
                    // Reached on every run without an exception, including one that produced zero
                    // rows.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            } catch (Exception ex) {
                UtilHG.EventoCatch(ex);
                // The full exception text, stack included, becomes the request's error status.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            } finally {
                // Closes the connection if the using block was left before disposing it, for
                // example when Open succeeded and a later step threw.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as one detail-style line, through the same writer Ejecutar uses.
        /// </summary>
        public void ErrorControlado(string Mensaje) {
            StringBuilder sbEnc = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sbEnc, true, false, 0L);
        }

        /// <summary>
        /// Must be called before Ejecutar, since it supplies the parameter XML, the request code
        /// and both flags.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Recreates the request helper so the status update that follows uses the current
            // Motor.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Obtiene los valores de los paráametros para ejecucion del XML
        /// </summary>
        /// <param name="iIndex">indice del parametro a obtener</param>
        /// <returns>fecha o valor del parametro</returns>
        object ResultadoParametro(int iIndex) {
            // Re-parses sParamXML on each call and returns the iIndex-th Param under Params of the
            // first PeticionReporte element.
            decimal i;
            object oRes;
            string sTipo;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);

            XmlNode xNodeRpt = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParam = xNodeRpt.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or the call throws, even though only TipoDato and Valor
            // shape the result.
            i = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            sTipo = xParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must follow yyyy/MM/dd exactly and come back as DateTime; every
            // other type comes back as the raw text.
            if (sTipo == "F")
                oRes = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRes = xParam.SelectSingleNode("Valor").InnerText.ToString();

            return oRes;
        }

        public static bool ValidarEmail(string sEmail) {
            return Regex.IsMatch(sEmail, @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
        }

        public string ValidarCasillasEnBlanco(string valor, string valorDefecto)
        {
            // Null, empty or whitespace-only input returns the default: "  " gives valorDefecto,
            // while " 5" is returned unchanged.
            return string.IsNullOrWhiteSpace(valor) ? valorDefecto : valor;
        }
    }
}
