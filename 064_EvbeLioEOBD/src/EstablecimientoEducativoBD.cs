/*
 * Reads and writes educational establishments in ESTABLECIMIENTOEDUCATIVO_TEO and their BDFAC
 * group values in VALORGRUPO_TCL. Each method builds an IDbCommand on the one connection made in
 * the constructor, writes SQL whose placeholders come from Motor.CrearParam, fills them and runs
 * the command through Motor. Lookups read a single scalar with Motor.LeerEscalar and a default
 * value. Every write checks Motor.Seguridad.Permiso with an action letter (I, U or D) before
 * executing and calls Motor.Auditoria.Pista after. Establishment rows are matched by exact
 * CodDependencia, while group-value writes match ELEMENTO by prefix, so one call can reach a code
 * and every code that starts with it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;


namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Derives from BaseBD, whose Motor member supplies the connection, commands, parameters,
    /// permission checks and audit trail used by every method below.
    /// </summary>
    public class EstablecimientoEducativoBD : BaseBD
    {
        public DataSet dsFiltro;
        /// <summary>
        /// Created once in the constructor and passed to every CrearCommand call, so all commands
        /// from one instance share it; no method here opens, closes or disposes it.
        /// </summary>
        IDbConnection cnBD;

		/// <summary>
		/// Used as the permission name for the Insertar, Modificar and Eliminar methods and as the
		/// first word of their audit text; ActualizarSoloValoresValidos checks the literal
		/// "EstablecimientoEducativo" instead.
		/// </summary>
		public const string ESTABLECIMIENTOEDUCATIVO = "ESTABLECIMIENTOEDUCATIVO";
		/// <summary>
		/// Permission name for InsertarValorGrupo and ModificarValorGrupoFechaFin and prefix of
		/// every group-value audit text; the SoloValoresValidos update and EliminarValorGrupo check
		/// "EstablecimientoEducativoValorGrupo" instead.
		/// </summary>
		public const string VALORGRUPO = "VALORGRUPO";
        
        /// <summary>
        /// The connection is taken from the Motor handed to the base class, so the base constructor
        /// must have set Motor before this line runs.
        /// </summary>
        public EstablecimientoEducativoBD(Motor MotorBD): base (MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// Returns the Dependencia name stored for a code in Dependencia_Teo; the "" passed to
        /// LeerEscalar is the default, so an unknown code gives an empty string rather than null.
        /// </summary>
        public string ValidaDependencia(string CodDependencia)
        {
            string cadena = "";

            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // CrearParam with a value registers the parameter on cm and returns the
                // placeholder text that is concatenated into the SQL, so the code itself never
                // becomes part of the statement text.
                cm.CommandText = "Select Dependencia From Dependencia_Teo Where CodDependencia=" + Motor.CrearParam(cm, "CODDEPENDENCIA", CodDependencia);
                cadena = (string) Motor.LeerEscalar(cm,"");
            }

            return cadena;
            
        }

        /// Metodo apra saber la existencia de un establecimiento, para insert o delete
        public string ValidaEstablecimiento(string CodDependencia)
        {
            // Returns the code read back from ESTABLECIMIENTOEDUCATIVO_TEO, so a non-empty result
            // equals the code asked for and means an establishment row exists; an empty result
            // means none does.
            string cadena = "";

            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "Select CodDependencia From ESTABLECIMIENTOEDUCATIVO_TEO Where CodDependencia=" + Motor.CrearParam(cm, "CODDEPENDENCIA", CodDependencia);
                cadena = (string) Motor.LeerEscalar(cm, "");
            }

            return cadena;
        }
        /// <summary>
        /// True only when JornadaEducativa_TEO has a row for the code: the query selects the
        /// constant 'X' for a match, and the "" default does not equal "X".
        /// </summary>
        public bool ValidaJornada(string CodJornada) {
          using (IDbCommand cm = Motor.CrearCommand(cnBD))
          {
              cm.CommandText = "Select 'X' from JornadaEducativa_TEO Where CODJORNADAEDUCATIVA = " + Motor.CrearParam(cm, "CODJORNADA", CodJornada);

              return  Motor.LeerEscalar(cm, "").Equals("X");
          }

        }
        

        /// Metodo para el insert de un establecimiento, verificando que sea superior
        public string ValidaEstablecimiento(string CodEstablecimiento,string CodDependencia)
        {
            string Cadena = "";
            decimal nivelDep;
            // Two queries run in this order because the second needs the first's result. Example:
            // if CodDependencia is at nivel 4 and CodEstablecimiento at nivel 2, then 2 < 4 and
            // the establishment's name is returned; if the establishment is also at nivel 4, no
            // row matches and the result is empty.
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "Select nivel From Dependencia_Teo Where CodDependencia= " + Motor.CrearParam(cm, "CODDEPENDENCIA", CodDependencia);
                // The scalar is turned into text and parsed as decimal; with the 0 default an
                // unknown CodDependencia gives nivel 0, and the second query then matches only
                // rows with a negative nivel.
                nivelDep = decimal.Parse(Motor.LeerEscalar(cm, 0).ToString());
            }
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // The establishment code is bound under the name CODESTABLECIMIENTO but compared
                // with the CodDependencia column, because establishments are themselves rows of
                // Dependencia_Teo; nivelDep is added to the SQL as literal text.
                cm.CommandText = "Select dependencia From Dependencia_Teo Where CodDependencia=" + Motor.CrearParam(cm, "CODESTABLECIMIENTO", CodEstablecimiento) + " AND nivel < " + nivelDep.ToString();
                Cadena = (string) Motor.LeerEscalar(cm, "");
            }
            return Cadena;
        }


        /// Este metodo obitne una columna especifica y la retornar como una cadena
        public string ObtenerCampo(string campo,string coddependencia)
        {
            string Cadena = "";
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // campo is placed in the SELECT list exactly as given, so it must name a column or
                // expression of Establecimientoeducativo_Teo; only the code is a parameter. The
                // result is cast directly to string, so the column must come back as text.
                cm.CommandText = "Select " + campo + " From Establecimientoeducativo_Teo Where CodDependencia=" + Motor.CrearParam(cm, "CODDEPENDENCIA", coddependencia);
                Cadena = (string)Motor.LeerEscalar(cm, "");
            }

            return Cadena;
        }

        /// Este metodo obitne una columna especifica y la retornar como un entero
        public int ObtenerCampoNumerico(string campo, string coddependencia)
        {
            int CadenaNum = 0;
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "Select " + campo + " From Establecimientoeducativo_Teo Where CodDependencia=" + Motor.CrearParam(cm, "CODDEPENDENCIA", coddependencia);

                // Convert.ToInt32 rounds a decimal value half to even, so a stored 2.5 gives 2 and
                // 3.5 gives 4; a value outside the int range throws OverflowException.
                CadenaNum = Convert.ToInt32(Motor.LeerEscalar(cm, 0));
            }

            return CadenaNum;
        }

        
        /// <summary>
        /// Same lookup as ObtenerCampo, but the scalar is unboxed directly to DateTime, so the
        /// selected column must hold a date value for the cast to succeed.
        /// </summary>
        public DateTime ObtenerCampoFecha(string campo, string coddependencia)
        {
            DateTime fecha;
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "Select " + campo + " From Establecimientoeducativo_Teo Where CodDependencia=" + Motor.CrearParam(cm, "CODDEPENDENCIA", coddependencia);
                fecha = (DateTime)Motor.LeerEscalar(cm, "");
            }

            return fecha;
        }

        /// <summary>
        /// Latest value of campo across the VALORGRUPO_TCL rows whose ELEMENTO equals the code
        /// exactly, with no GRUPO filter and = rather than the LIKE prefix the writes use.
        /// ComprobarUltimaFechaValorGrupo runs the same query and tells whether a maximum exists,
        /// since this cast requires a DateTime.
        /// </summary>
        public DateTime ObtenerUltimaFechaValorGrupo(string campo, string coddependencia)
        {
            DateTime maximafecha;
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "Select max(" + campo + ") From ValorGrupo_TCL Where Elemento=" + Motor.CrearParam(cm, "ELEMENTO", coddependencia);
                maximafecha = (DateTime)Motor.LeerEscalar(cm, "");
            }

            return maximafecha;
        }
        public bool ComprobarUltimaFechaValorGrupo(string campo, string coddependencia)
        {
            bool existeregistro = false;
            object maximafecha;
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "Select max(" + campo + ") From ValorGrupo_TCL Where Elemento=" + Motor.CrearParam(cm, "ELEMENTO", coddependencia);
                maximafecha = Motor.LeerEscalar(cm, "");
            }
            // MAX over zero rows yields one NULL rather than no row; whether that arrives as
            // DBNull or as the "" default, its ToString() is empty, so the method returns false
            // when no row, or only null values, match.
            if (maximafecha.ToString() != "")
            {
                existeregistro = true;
            }

            return existeregistro;
        }

        public string ObtenerCampoValorGrupo(string campo, string coddependencia)
        {
            string Cadena = "";
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // When the code has several distinct values, the scalar read returns just one of
                // them; which one is not fixed, since the query has no ORDER BY.
                cm.CommandText = "Select distinct(" + campo + ") From ValorGrupo_TCL Where Elemento=" + Motor.CrearParam(cm, "ELEMENTO", coddependencia);
                Cadena = (string)Motor.LeerEscalar(cm, "");
            }

            return Cadena;
        }

        /// <summary>
        /// Deletes only the establishment row with this exact code; its VALORGRUPO_TCL rows are
        /// removed separately by EliminarValorGrupo.
        /// </summary>
        public void Eliminar(string codDependencia)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // The permission check comes before the delete runs, and Pista runs only after
                // EjecutarNoQuery returns, so a delete that throws writes no audit line.
                Motor.Seguridad.Permiso(ESTABLECIMIENTOEDUCATIVO, "D");
                cm.CommandText = "DELETE From Establecimientoeducativo_Teo Where CodDependencia=" + Motor.CrearParam(cm, "CODDEPENDENCIA", codDependencia);
                Motor.EjecutarNoQuery(cm);
                Motor.Auditoria.Pista("EO", "EstablecimientoEducativo", "D", ESTABLECIMIENTOEDUCATIVO + " CodDependencia=" + codDependencia);
            }
        }
        public decimal ObtenerCampoDecimal(string campo, string coddependencia)
        {
            decimal fecha;
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // campo is placed in the SELECT list as given; the try below covers only the read
                // and the conversion, so anything that fails while the command is being built
                // still propagates.
                cm.CommandText = "Select " + campo + " From Establecimientoeducativo_Teo Where CodDependencia=" + Motor.CrearParam(cm, "CODDEPENDENCIA", coddependencia);
                try
                {
                    // A missing row or a null gives the default 0, and a value that cannot be
                    // converted lands in the catch and also yields 0, so this 0 cannot be told
                    // apart from a stored zero.
                    fecha = Convert.ToDecimal(Motor.LeerEscalar(cm, 0));
                }
                catch (Exception)
                {
                    fecha = 0;
                }
            }
            return fecha;
        }

        /// <summary>
        /// Writes all 18 columns in one INSERT; every string argument must be non-null, because the
        /// audit text calls ToString() on each argument before the permission check or the SQL is
        /// reached.
        /// </summary>
        public void InsertarEstablecimiento(string CodDependencia, string Tipo, string CodEstablecimientoPadre, string Zona, decimal NumeroIntegrantes, string Direccion, string Telefono, string Estado, string Calendario, decimal Jornada, string Resguardo, string Etnia, string ManejaDiscapacitados, string DificilAcceso, decimal CodCiudad, decimal CodCaracterizacion, string Email, string DireccionWeb)
        {
            // The audit text is assembled from the arguments before the command exists, so it
            // records what was requested even though it is logged only after the insert succeeds.
            string nuevoValor = ESTABLECIMIENTOEDUCATIVO + " CodDependencia=" + CodDependencia.ToString() + " Tipo=" + Tipo.ToString() + " odEstablecimientoPadre=" + CodEstablecimientoPadre.ToString() + " Zona=" + Zona.ToString() + " NumeroIntegrantes=" + NumeroIntegrantes.ToString() + " Direccion=" + Direccion.ToString() + " Telefono=" + Telefono.ToString() + " Estado=" + Estado.ToString() + " Calendario=" + Calendario.ToString() + " Jornada" + Jornada.ToString() + " Resguardo" + Resguardo.ToString() + " Etnia" + Etnia.ToString() + " ManejaDiscapacitados" + ManejaDiscapacitados.ToString() + " DificilAcceso" + DificilAcceso.ToString() + " CodCiudad" + CodCiudad.ToString() + "CODCARACTERIZACION" + CodCaracterizacion.ToString() + "EMAIL" + Email.ToString() + "DIRECCIONWEB" + DireccionWeb.ToString();

                       
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(ESTABLECIMIENTOEDUCATIVO, "I");

                // These placeholders are created without values and filled by name through
                // ValorParam below, so each name must match exactly in both places. The column
                // list and the VALUES list must stay in the same order; for example, ESTADO is
                // thirteenth in both.
                cm.CommandText = "INSERT INTO ESTABLECIMIENTOEDUCATIVO_TEO "
                + "(CODDEPENDENCIA, TIPO, CODESTABLECIMIENTOPADRE, ZONA, NUMEROINTEGRANTES, "
                + " DIRECCION, TELEFONO, CALENDARIO, JORNADA, RESGUARDO, ETNIA, MANEJADISCAPACITADOS, "
                + " ESTADO, DIFICILACCESO, CODCIUDAD, CODCARACTERIZACION, EMAIL, DIRECCIONWEB) VALUES ("                
                + Motor.CrearParam(cm, "CODDEPENDENCIA") + ","
                + Motor.CrearParam(cm, "TIPO") + ","
                + Motor.CrearParam(cm, "CODESTABLECIMIENTOPADRE") + ","
                + Motor.CrearParam(cm, "ZONA") + ","
                + Motor.CrearParam(cm, "NUMEROINTEGRANTES") + ","
                + Motor.CrearParam(cm, "DIRECCION") + ","
                + Motor.CrearParam(cm, "TELEFONO") + ","
                + Motor.CrearParam(cm, "CALENDARIO") + ","
                + Motor.CrearParam(cm, "JORNADA") + ","
                + Motor.CrearParam(cm, "RESGUARDO") + ","
                + Motor.CrearParam(cm, "ETNIA") + ","
                + Motor.CrearParam(cm, "MANEJADISCAPACITADOS") + ","
                + Motor.CrearParam(cm, "ESTADO") + ","
                + Motor.CrearParam(cm, "DIFICILACCESO") + ","
                + Motor.CrearParam(cm, "CODCIUDAD") + ","
                + Motor.CrearParam(cm, "CODCARACTERIZACION") + ", "
                + Motor.CrearParam(cm, "EMAIL") + ", "
                + Motor.CrearParam(cm, "DIRECCIONWEB") + ")";               

                // Values are bound by parameter name, so the order of these calls does not affect
                // the statement; Estado follows ManejaDiscapacitados only to mirror the VALUES
                // order.
                Motor.ValorParam(cm, "CODDEPENDENCIA", CodDependencia);                
                Motor.ValorParam(cm, "TIPO", Tipo);                
                Motor.ValorParam(cm, "CODESTABLECIMIENTOPADRE",CodEstablecimientoPadre);
                Motor.ValorParam(cm, "ZONA", Zona);                
                Motor.ValorParam(cm, "NUMEROINTEGRANTES", NumeroIntegrantes);
                Motor.ValorParam(cm, "DIRECCION", Direccion);
                Motor.ValorParam(cm, "TELEFONO", Telefono);
                Motor.ValorParam(cm, "CALENDARIO", Calendario);
                Motor.ValorParam(cm, "JORNADA", Jornada);
                Motor.ValorParam(cm, "RESGUARDO", Resguardo);
                Motor.ValorParam(cm, "ETNIA", Etnia);
                Motor.ValorParam(cm, "MANEJADISCAPACITADOS", ManejaDiscapacitados);
                Motor.ValorParam(cm, "ESTADO", Estado);
                Motor.ValorParam(cm, "DIFICILACCESO", DificilAcceso);
                Motor.ValorParam(cm, "CODCIUDAD", CodCiudad);
                Motor.ValorParam(cm, "CODCARACTERIZACION", CodCaracterizacion);
                Motor.ValorParam(cm, "EMAIL", Email);
                Motor.ValorParam(cm, "DIRECCIONWEB", DireccionWeb);

                // Pista runs only if the insert returns normally, so a failed insert leaves no
                // audit line.
                Motor.EjecutarNoQuery(cm);
                Motor.Auditoria.Pista("EO", "EstablecimientoEducativo", "I", nuevoValor);
            }
        }

        /// <summary>
        /// Same insert as the 18-argument overload plus FECHAINI, FECHAFIN and CATEGORIA, 21
        /// columns in all; again every string argument must be non-null for the audit text to
        /// build.
        /// </summary>
        public void InsertarEstablecimiento(string CodDependencia, string Tipo, string CodEstablecimientoPadre, string Zona, decimal NumeroIntegrantes, string Direccion, string Telefono, string Estado, string Calendario, decimal Jornada, string Resguardo, string Etnia, string ManejaDiscapacitados, string DificilAcceso, DateTime FechaIni, DateTime FechaFin, String Categoria, decimal CodCiudad, decimal CodCaracterizacion, string Email, string DireccionWeb)
        {


            string nuevoValor = ESTABLECIMIENTOEDUCATIVO + " CodDependencia=" + CodDependencia.ToString() + " Tipo=" + Tipo.ToString() + " odEstablecimientoPadre=" + CodEstablecimientoPadre.ToString() + " Zona=" + Zona.ToString() + " NumeroIntegrantes=" + NumeroIntegrantes.ToString() + " Direccion=" + Direccion.ToString() + " Telefono=" + Telefono.ToString() + " Estado=" + Estado.ToString() + " Calendario=" + Calendario.ToString() + " Jornada" + Jornada.ToString() + " Resguardo" + Resguardo.ToString() + " Etnia" + Etnia.ToString() + " ManejaDiscapacitados" + ManejaDiscapacitados.ToString() + " DificilAcceso" + DificilAcceso.ToString() + " FECHAINI" + FechaIni.ToString() + " FECHAFIN" + FechaFin.ToString() + " Categoria=" + Categoria.ToString() + " CodCiudad=" + CodCiudad.ToString() + "CODCARACTERIZACION" + CodCaracterizacion.ToString() + "EMAIL" + Email.ToString() + "DIRECCIONWEB" + DireccionWeb.ToString();

            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(ESTABLECIMIENTOEDUCATIVO, "I");

                // The two date placeholders are typed DbType.Date and sit between ESTADO and
                // DIFICILACCESO in both lists, and CATEGORIA follows DIFICILACCESO; a column moved
                // in one list must be moved in the other.
                cm.CommandText = "INSERT INTO ESTABLECIMIENTOEDUCATIVO_TEO "
                + "(CODDEPENDENCIA, TIPO, CODESTABLECIMIENTOPADRE, ZONA, NUMEROINTEGRANTES, "
                + " DIRECCION, TELEFONO, CALENDARIO, JORNADA, RESGUARDO, ETNIA, MANEJADISCAPACITADOS, "
                + " ESTADO,FECHAINI,FECHAFIN, DIFICILACCESO, CATEGORIA,CODCIUDAD, CODCARACTERIZACION, EMAIL, DIRECCIONWEB) VALUES ("
                + Motor.CrearParam(cm, "CODDEPENDENCIA") + ","
                + Motor.CrearParam(cm, "TIPO") + ","
                + Motor.CrearParam(cm, "CODESTABLECIMIENTOPADRE") + ","
                + Motor.CrearParam(cm, "ZONA") + ","
                + Motor.CrearParam(cm, "NUMEROINTEGRANTES") + ","
                + Motor.CrearParam(cm, "DIRECCION") + ","
                + Motor.CrearParam(cm, "TELEFONO") + ","
                + Motor.CrearParam(cm, "CALENDARIO") + ","
                + Motor.CrearParam(cm, "JORNADA") + ","
                + Motor.CrearParam(cm, "RESGUARDO") + ","
                + Motor.CrearParam(cm, "ETNIA") + ","
                + Motor.CrearParam(cm, "MANEJADISCAPACITADOS") + ","
                + Motor.CrearParam(cm, "ESTADO") + ","
                + Motor.CrearParam(cm, "FECHAINI", DbType.Date) + ","
                + Motor.CrearParam(cm, "FECHAFIN", DbType.Date) + ","
                + Motor.CrearParam(cm, "DIFICILACCESO") + ","
                + Motor.CrearParam(cm, "CATEGORIA") + ", "
                + Motor.CrearParam(cm, "CODCIUDAD") + ", "
                + Motor.CrearParam(cm, "CODCARACTERIZACION") + ", "
                + Motor.CrearParam(cm, "EMAIL") + ", "
                + Motor.CrearParam(cm, "DIRECCIONWEB") + ")";

                Motor.ValorParam(cm, "CODDEPENDENCIA", CodDependencia);
                Motor.ValorParam(cm, "TIPO", Tipo);
                Motor.ValorParam(cm, "CODESTABLECIMIENTOPADRE", CodEstablecimientoPadre);
                Motor.ValorParam(cm, "ZONA", Zona);
                Motor.ValorParam(cm, "NUMEROINTEGRANTES", NumeroIntegrantes);
                Motor.ValorParam(cm, "DIRECCION", Direccion);
                Motor.ValorParam(cm, "TELEFONO", Telefono);
                Motor.ValorParam(cm, "CALENDARIO", Calendario);
                Motor.ValorParam(cm, "JORNADA", Jornada);
                Motor.ValorParam(cm, "RESGUARDO", Resguardo);
                Motor.ValorParam(cm, "ETNIA", Etnia);
                Motor.ValorParam(cm, "MANEJADISCAPACITADOS", ManejaDiscapacitados);
                Motor.ValorParam(cm, "ESTADO", Estado);
                // The DateTime arguments are bound to the Date-typed placeholders created above;
                // the same names, FECHAINI and FECHAFIN, must be used in both places.
                Motor.ValorParam(cm, "FECHAINI", FechaIni);
                Motor.ValorParam(cm, "FECHAFIN", FechaFin);
                Motor.ValorParam(cm, "DIFICILACCESO", DificilAcceso);
                Motor.ValorParam(cm, "CATEGORIA", Categoria);
                Motor.ValorParam(cm, "CODCIUDAD", CodCiudad);
                Motor.ValorParam(cm, "CODCARACTERIZACION", CodCaracterizacion);
                Motor.ValorParam(cm, "EMAIL", Email);
                Motor.ValorParam(cm, "DIRECCIONWEB", DireccionWeb);


                Motor.EjecutarNoQuery(cm);
                Motor.Auditoria.Pista("EO", "EstablecimientoEducativo", "I", nuevoValor);
            }
        }

        /// <summary>
        /// Adds one BDFAC group value, with the given date range and value, for a dependencia and
        /// for every dependencia whose code starts with it.
        /// </summary>
        public void InsertarValorGrupo(string CodDependencia, DateTime FechaInicio, DateTime FechaFin, string Valor)
        {


            string nuevoValor = VALORGRUPO + " Grupo=BDFAC Elemento=" + CodDependencia.ToString() + " FechaIni=" + FechaInicio.ToString() + " FechaFin=" + FechaFin.ToString() + " VCalor=" + Valor.ToString();

            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(VALORGRUPO, "I");

                // INSERT…SELECT writes one row for each DEPENDENCIA_TEO row whose code matches the
                // pattern, taking ELEMENTO from that row rather than from the argument. Example:
                // "05" with dependencias 05, 0501 and 0502 inserts three rows with the same VALOR
                // and dates; a code that matches nothing inserts zero rows without an error.
                cm.CommandText = "INSERT INTO VALORGRUPO_TCL (GRUPO,ELEMENTO,VALOR,FECHAINI,FECHAFIN,DESCRIPCION) "               
                                 + "(select " 
                                 + Motor.CrearParam(cm, "GRUPO") + ","
                                 + "CODDEPENDENCIA" + ","                                 
                                 + Motor.CrearParam(cm, "VALOR") + ","                                 
                                 + Motor.CrearParam(cm, "FECHAINI", DbType.Date) + ","
                                 + Motor.CrearParam(cm, "FECHAFIN", DbType.Date) + ","
                                 + Motor.CrearParam(cm, "DESCRIPCION") + " from DEPENDENCIA_TEO where CODDEPENDENCIA like " + Motor.CrearParam(cm, "ELEMENTO") + ")";

                Motor.ValorParam(cm, "GRUPO", "BDFAC");                               
                // The appended % turns the code into a prefix pattern, and any LIKE wildcard
                // already in CodDependencia, such as _ or %, also acts as a pattern character.
                Motor.ValorParam(cm, "ELEMENTO", CodDependencia + "%");
                Motor.ValorParam(cm, "VALOR", Valor);
                Motor.ValorParam(cm, "FECHAINI", FechaInicio);
                Motor.ValorParam(cm, "FECHAFIN", FechaFin);
                // GRUPO and DESCRIPCION are fixed values, so every row this method writes carries
                // BDFAC and DatoDificilAcceso whatever the caller passes.
                Motor.ValorParam(cm, "DESCRIPCION", "DatoDificilAcceso");


                Motor.EjecutarNoQuery(cm);
                Motor.Auditoria.Pista("EO", "EstablecimientoEducativoValorGrupo", "I", nuevoValor);
            }
        }


        /// <summary>
        /// Closes a group-value period: sets FECHAFIN, and sets VALOR from Categoria, on BDFAC rows
        /// whose ELEMENTO starts with the code and whose FECHAINI equals FechaInicio exactly.
        /// Example: "05" with FechaInicio 1 March updates the 1 March period of 05, 0501 and so on,
        /// and leaves their other periods untouched.
        /// </summary>
        public void ModificarValorGrupoFechaFin(string CodDependencia, DateTime  FechaInicio, DateTime FechaFin, string Categoria)
        {


            string nuevoValor = VALORGRUPO + " Grupo=BDFAC Elemento=" + CodDependencia.ToString() + " Valor=1 FechaIni=" + FechaInicio.ToString() + " FechaFin=" + FechaFin.ToString() + " Categoria=" + Categoria.ToString();
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(VALORGRUPO, "U");

                // FECHAINI is compared as a Date parameter, so FechaInicio must match the stored
                // start date of the period to be closed, or no row is updated.
                cm.CommandText = "UPDATE VALORGRUPO_TCL " 
                               + "SET FECHAFIN=" + Motor.CrearParam(cm, "FECHAFIN", DbType.Date) 
                               + ",VALOR=" + Motor.CrearParam(cm, "VALOR")                               
                               + " WHERE GRUPO=" + Motor.CrearParam(cm, "GRUPO") 
                               + " AND ELEMENTO like " + Motor.CrearParam(cm, "ELEMENTO") 
                               + " AND FECHAINI=" + Motor.CrearParam(cm, "FECHAINI", DbType.Date); 

                Motor.ValorParam(cm, "GRUPO","BDFAC");
                Motor.ValorParam(cm, "ELEMENTO", CodDependencia + "%");
                Motor.ValorParam(cm, "VALOR", Categoria);
                Motor.ValorParam(cm, "FECHAINI", FechaInicio);
                Motor.ValorParam(cm, "FECHAFIN", FechaFin);
                Motor.EjecutarNoQuery(cm);
                Motor.Auditoria.Pista("EO", "EstablecimientoEducativoValorGrupo", "U", nuevoValor);
            }
        }

        public void ModificarValorGrupoSoloValoresValidos(string CodDependencia, object FechaInicio, object FechaFin, object Valor) 
        {

            // Convert.ToString turns null into "", so the audit text builds even when optional
            // values are missing; CodDependencia must still be non-null.
            string nuevoValor = VALORGRUPO + " Grupo=BDFAC Elemento=" + CodDependencia.ToString() + " FechaIni=" + Convert.ToString(FechaInicio) + " FechaFin=" + Convert.ToString(FechaFin) + " VCalor=" + Convert.ToString(Valor);

            IDbCommand cm = Motor.CrearCommand(cnBD);
            string newline = Environment.NewLine;
            string sql = "UPDATE VALORGRUPO_TCL " + newline + " SET ";
            // A no-op assignment seeds the SET list so that each optional column can be added as
            // "," plus an assignment; with no usable value the statement stays valid and changes
            // nothing in the matched rows.
            string sqlCodigo = @" GRUPO = GRUPO ";

            // The WHERE has no FECHAINI condition, so every BDFAC period of the code and of every
            // code starting with it receives the same new values.
            string sqlClave = newline + @" WHERE GRUPO = " + Motor.CrearParam(cm, "GRUPO", "BDFAC") +
                                        @" AND
                                          ELEMENTO LIKE " + Motor.CrearParam(cm, "ELEMENTO", CodDependencia + "%");

            // null, DBNull and blank text all mean "leave this column unchanged"; only a value
            // that prints as non-blank text adds an assignment. Here, unlike
            // ActualizarSoloValoresValidos, the text "NULL" is not turned into a database null.
            if (Valor != null && Valor != DBNull.Value && !String.IsNullOrWhiteSpace(Valor.ToString()))
                sqlCodigo += "," + newline + " VALOR = " + Motor.CrearParam(cm, "VALOR", Valor);

            if (FechaInicio != null && FechaInicio != DBNull.Value && !String.IsNullOrWhiteSpace(FechaInicio.ToString()))
                sqlCodigo += "," + newline + " FECHAINI = " + Motor.CrearParam(cm, "FECHAINI", FechaInicio);

            if (FechaFin != null && FechaFin != DBNull.Value && !String.IsNullOrWhiteSpace(FechaFin.ToString()))
                sqlCodigo += "," + newline + " FECHAFIN = " + Motor.CrearParam(cm, "FECHAFIN", FechaFin);

            cm.CommandText = sql + " " + sqlCodigo + " " + sqlClave;
            // The permission is checked after the SQL is built but before it runs, under the name
            // EstablecimientoEducativoValorGrupo rather than the VALORGRUPO constant.
            Motor.Seguridad.Permiso("EstablecimientoEducativoValorGrupo", "U");
            Motor.EjecutarNoQuery(cm);
            Motor.Auditoria.Pista("EO", "EstablecimientoEducativoValorGrupo", "U", nuevoValor);

            // The command is disposed explicitly after the audit call instead of through using, so
            // it is released only when every earlier step returns normally.
            cm.Dispose();
        }


        /// <summary>
        /// Removes every BDFAC period of a code and of all codes that start with it. Example: "05"
        /// deletes rows for 05, 0501 and 0502 alike, so a more specific code must be given to keep
        /// sibling codes.
        /// </summary>
        public void EliminarValorGrupo(string CodDependencia)
        {


            string nuevoValor = VALORGRUPO + " Grupo=BDFAC Elemento=" + CodDependencia.ToString();

            IDbCommand cm = Motor.CrearCommand(cnBD);

            string sqlCodigo =
             @"DELETE VALORGRUPO_TCL 
                               WHERE GRUPO = " + Motor.CrearParam(cm, "GRUPO", "BDFAC") +
                               @" AND
                                     ELEMENTO LIKE " + Motor.CrearParam(cm, "ELEMENTO", CodDependencia + "%");

            cm.CommandText = sqlCodigo;
            // The permission check comes after the SQL text is set but before the delete runs, and
            // the audit line follows only a delete that returned normally.
            Motor.Seguridad.Permiso("EstablecimientoEducativoValorGrupo", "D");
            Motor.EjecutarNoQuery(cm);
            Motor.Auditoria.Pista("EO", "EstablecimientoEducativoValorGrupo", "D", nuevoValor);

            cm.Dispose();
        }

        /// <summary>
        /// Full update: overwrites all 17 non-key columns of the row with this exact code,
        /// including EMAIL and DIRECCIONWEB, with whatever is passed. Use
        /// ActualizarSoloValoresValidos to change only some columns.
        /// </summary>
        public void ModificarEstablecimiento(string CodDependencia, string Tipo, string CodEstablecimientoPadre, string Zona, decimal NumeroIntegrantes, string Direccion, string Telefono, string Estado, string Calendario, decimal Jornada, string Resguardo, string Etnia, string ManejaDiscapacitados, string DificilAcceso,decimal CodCiudad, decimal CodCaracterizacion, string Email, string DireccionWeb)
        {


            string nuevoValor = ESTABLECIMIENTOEDUCATIVO + " CodDependencia=" + CodDependencia.ToString() + " Tipo=" + Tipo.ToString() + " odEstablecimientoPadre=" + CodEstablecimientoPadre.ToString() + " Zona=" + Zona.ToString() + " NumeroIntegrantes=" + NumeroIntegrantes.ToString() + " Direccion=" + Direccion.ToString() + " Telefono=" + Telefono.ToString() + " Estado=" + Estado.ToString() + " Calendario=" + Calendario.ToString() + " Jornada" + Jornada.ToString() + " Resguardo" + Resguardo.ToString() + " Etnia" + Etnia.ToString() + " ManejaDiscapacitados" + ManejaDiscapacitados.ToString() + " DificilAcceso" + DificilAcceso.ToString() + " CodCiudad" + CodCiudad.ToString() + " Email" + Email.ToString() + " DireccionWeb" + DireccionWeb.ToString();

            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(ESTABLECIMIENTOEDUCATIVO, "U");

                // Each assignment's placeholder is filled by name below; CODDEPENDENCIA is used
                // only in the WHERE clause, so the key itself never changes.
                cm.CommandText = "UPDATE ESTABLECIMIENTOEDUCATIVO_TEO SET "
                               + "TIPO=" + Motor.CrearParam(cm, "TIPO") + ","
                               + "CODESTABLECIMIENTOPADRE=" + Motor.CrearParam(cm, "CODESTABLECIMIENTOPADRE") + ","
                               + "ZONA=" + Motor.CrearParam(cm, "ZONA") + ","
                               + "NUMEROINTEGRANTES=" + Motor.CrearParam(cm, "NUMEROINTEGRANTES") + ","
                               + "DIRECCION=" + Motor.CrearParam(cm, "DIRECCION") + ","
                               + "TELEFONO=" + Motor.CrearParam(cm, "TELEFONO") + ","
                               + "CALENDARIO=" + Motor.CrearParam(cm, "CALENDARIO") + ","
                               + "JORNADA=" + Motor.CrearParam(cm, "JORNADA") + ","
                               + "RESGUARDO=" + Motor.CrearParam(cm, "RESGUARDO") + ","
                               + "ETNIA=" + Motor.CrearParam(cm, "ETNIA") + ","
                               + "MANEJADISCAPACITADOS=" + Motor.CrearParam(cm, "MANEJADISCAPACITADOS") + ","
                               + "DIFICILACCESO=" + Motor.CrearParam(cm, "DIFICILACCESO") + ","
                               + "CODCIUDAD=" + Motor.CrearParam(cm, "CODCIUDAD") + ","
                               + "CODCARACTERIZACION=" + Motor.CrearParam(cm, "CODCARACTERIZACION") + ","
                               + "EMAIL=" + Motor.CrearParam(cm, "EMAIL") + ","
                               + "DIRECCIONWEB=" + Motor.CrearParam(cm, "DIRECCIONWEB") + ","
                               + "ESTADO=" + Motor.CrearParam(cm, "ESTADO")
                               + " WHERE CODDEPENDENCIA=" + Motor.CrearParam(cm, "CODDEPENDENCIA");

             
                // Binding by name lets CODDEPENDENCIA be set first even though its placeholder is
                // the last one in the SQL text.
                Motor.ValorParam(cm, "CODDEPENDENCIA", CodDependencia);
                Motor.ValorParam(cm, "TIPO", Tipo);
                Motor.ValorParam(cm, "CODESTABLECIMIENTOPADRE", CodEstablecimientoPadre);
                Motor.ValorParam(cm, "ZONA", Zona);
                Motor.ValorParam(cm, "NUMEROINTEGRANTES", NumeroIntegrantes);
                Motor.ValorParam(cm, "DIRECCION", Direccion);
                Motor.ValorParam(cm, "TELEFONO", Telefono);
                Motor.ValorParam(cm, "CALENDARIO", Calendario);
                Motor.ValorParam(cm, "JORNADA", Jornada);
                Motor.ValorParam(cm, "RESGUARDO", Resguardo);
                Motor.ValorParam(cm, "ETNIA", Etnia);
                Motor.ValorParam(cm, "MANEJADISCAPACITADOS", ManejaDiscapacitados);
                Motor.ValorParam(cm, "DIFICILACCESO", DificilAcceso);
                Motor.ValorParam(cm, "CODCIUDAD", CodCiudad);
                Motor.ValorParam(cm, "CODCARACTERIZACION", CodCaracterizacion);
                Motor.ValorParam(cm, "EMAIL", Email);
                Motor.ValorParam(cm, "DIRECCIONWEB", DireccionWeb);
                Motor.ValorParam(cm, "ESTADO", Estado);

                // If no row has this code, the UPDATE affects zero rows; nothing here checks the
                // count, so the audit line is still written.
                Motor.EjecutarNoQuery(cm);

                Motor.Auditoria.Pista("EO", "EstablecimientoEducativo", "U", nuevoValor);
            }
        }

        /// <summary>
        /// Same full update as the 18-argument overload plus FECHAINI, FECHAFIN (typed DbType.Date)
        /// and CATEGORIA, 20 columns in all; every string argument must be non-null for the audit
        /// text to build.
        /// </summary>
        public void ModificarEstablecimiento(string CodDependencia, string Tipo, string CodEstablecimientoPadre, string Zona, decimal NumeroIntegrantes, string Direccion, string Telefono, string Estado, string Calendario, decimal Jornada, string Resguardo, string Etnia, string ManejaDiscapacitados, string DificilAcceso, DateTime FechaIni, DateTime FechaFin, String Categoria, decimal CodCiudad, decimal CodCaracterizacion, string Email, string DireccionWeb)
        {


            string nuevoValor = ESTABLECIMIENTOEDUCATIVO + " CodDependencia=" + CodDependencia.ToString() + " Tipo=" + Tipo.ToString() + " odEstablecimientoPadre=" + CodEstablecimientoPadre.ToString() + " Zona=" + Zona.ToString() + " NumeroIntegrantes=" + NumeroIntegrantes.ToString() + " Direccion=" + Direccion.ToString() + " Telefono=" + Telefono.ToString() + " Estado=" + Estado.ToString() + " Calendario=" + Calendario.ToString() + " Jornada" + Jornada.ToString() + " Resguardo" + Resguardo.ToString() + " Etnia" + Etnia.ToString() + " ManejaDiscapacitados" + ManejaDiscapacitados.ToString() + " DificilAcceso" + DificilAcceso.ToString() + " FECHAINI" + FechaIni.ToString() + " FECHAFIN" + FechaFin.ToString() + " Categoria=" + Categoria.ToString() + " CodCiudad=" + CodCiudad.ToString() + " Email" + Email.ToString() + " DireccionWeb" + DireccionWeb.ToString();

            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(ESTABLECIMIENTOEDUCATIVO, "U");

                cm.CommandText = "UPDATE ESTABLECIMIENTOEDUCATIVO_TEO SET "
                               + "TIPO=" + Motor.CrearParam(cm, "TIPO") + ","
                               + "CODESTABLECIMIENTOPADRE=" + Motor.CrearParam(cm, "CODESTABLECIMIENTOPADRE") + ","
                               + "ZONA=" + Motor.CrearParam(cm, "ZONA") + ","
                               + "NUMEROINTEGRANTES=" + Motor.CrearParam(cm, "NUMEROINTEGRANTES") + ","
                               + "DIRECCION=" + Motor.CrearParam(cm, "DIRECCION") + ","
                               + "TELEFONO=" + Motor.CrearParam(cm, "TELEFONO") + ","
                               + "CALENDARIO=" + Motor.CrearParam(cm, "CALENDARIO") + ","
                               + "JORNADA=" + Motor.CrearParam(cm, "JORNADA") + ","
                               + "RESGUARDO=" + Motor.CrearParam(cm, "RESGUARDO") + ","
                               + "ETNIA=" + Motor.CrearParam(cm, "ETNIA") + ","
                               + "MANEJADISCAPACITADOS=" + Motor.CrearParam(cm, "MANEJADISCAPACITADOS") + ","
                               + "DIFICILACCESO=" + Motor.CrearParam(cm, "DIFICILACCESO") + ","
                               + "FECHAINI=" + Motor.CrearParam(cm, "FECHAINI", DbType.Date) + ","
                               + "FECHAFIN=" + Motor.CrearParam(cm, "FECHAFIN", DbType.Date) + ","
                               + "CATEGORIA=" + Motor.CrearParam(cm, "CATEGORIA") + ","
                               + "CODCIUDAD=" + Motor.CrearParam(cm, "CODCIUDAD") + ","
                               + "CODCARACTERIZACION=" + Motor.CrearParam(cm, "CODCARACTERIZACION") + ","
                               + "EMAIL=" + Motor.CrearParam(cm, "EMAIL") + ","
                               + "DIRECCIONWEB=" + Motor.CrearParam(cm, "DIRECCIONWEB") + ","
                               + "ESTADO=" + Motor.CrearParam(cm, "ESTADO")
                               + " WHERE CODDEPENDENCIA=" + Motor.CrearParam(cm, "CODDEPENDENCIA");                               
                              

                // The two DateTime arguments go to the Date-typed FECHAINI and FECHAFIN
                // placeholders; all other bindings match the shorter overload.
                Motor.ValorParam(cm, "CODDEPENDENCIA", CodDependencia);
                Motor.ValorParam(cm, "TIPO", Tipo);
                Motor.ValorParam(cm, "CODESTABLECIMIENTOPADRE", CodEstablecimientoPadre);
                Motor.ValorParam(cm, "ZONA", Zona);
                Motor.ValorParam(cm, "NUMEROINTEGRANTES", NumeroIntegrantes);
                Motor.ValorParam(cm, "DIRECCION", Direccion);
                Motor.ValorParam(cm, "TELEFONO", Telefono);
                Motor.ValorParam(cm, "CALENDARIO", Calendario);
                Motor.ValorParam(cm, "JORNADA", Jornada);
                Motor.ValorParam(cm, "RESGUARDO", Resguardo);
                Motor.ValorParam(cm, "ETNIA", Etnia);
                Motor.ValorParam(cm, "MANEJADISCAPACITADOS", ManejaDiscapacitados);
                Motor.ValorParam(cm, "DIFICILACCESO", DificilAcceso);
                Motor.ValorParam(cm, "FECHAINI", FechaIni);
                Motor.ValorParam(cm, "FECHAFIN", FechaFin);
                Motor.ValorParam(cm, "CATEGORIA", Categoria);
                Motor.ValorParam(cm, "CODCIUDAD", CodCiudad);
                Motor.ValorParam(cm, "CODCARACTERIZACION", CodCaracterizacion);
                Motor.ValorParam(cm, "EMAIL", Email);
                Motor.ValorParam(cm, "DIRECCIONWEB", DireccionWeb);
                Motor.ValorParam(cm, "ESTADO", Estado);

                Motor.EjecutarNoQuery(cm);
                Motor.Auditoria.Pista("EO", "EstablecimientoEducativo", "U", nuevoValor);
            }
        }







        /// <summary>
        /// Partial update of one establishment: each object argument either leaves its column alone
        /// (null, DBNull or blank) or sets it. For most columns the text "NULL" sets the column to
        /// database NULL. CodCiudad, CodCaracterizacion, Email and DireccionWeb cannot be changed
        /// through this method.
        /// </summary>
        public void ActualizarSoloValoresValidos(string CodDependencia, object Tipo, object CodEstablecimientoPadre, object Zona, object NumeroIntegrantes, object Direccion, object Telefono, object Estado, object Calendario, object Jornada, object Resguardo, object Etnia, object ManejaDiscapacitados, object DificilAcceso, object FechaIni, object FechaFin, object Categoria)
        {


            // Convert.ToString yields "" for null arguments, so the audit text builds even when
            // most values are missing; only CodDependencia must be non-null.
            string nuevoValor = ESTABLECIMIENTOEDUCATIVO + " CodDependencia=" + CodDependencia.ToString() + " Tipo=" + Convert.ToString(Tipo) + " odEstablecimientoPadre=" + Convert.ToString(CodEstablecimientoPadre) + " Zona=" + Convert.ToString(Zona) + " NumeroIntegrantes=" + Convert.ToString(NumeroIntegrantes) + " Direccion=" + Convert.ToString(Direccion) + " Telefono=" + Convert.ToString(Telefono) + " Estado=" + Convert.ToString(Estado) + " Calendario=" + Convert.ToString(Calendario) + " Jornada" + Convert.ToString(Jornada) + " Resguardo" + Convert.ToString(Resguardo) + " Etnia" + Convert.ToString(Etnia)
                              + " ManejaDiscapacitados" + Convert.ToString(ManejaDiscapacitados) + " DificilAcceso" + Convert.ToString(DificilAcceso) + " FECHAINI" + Convert.ToString(FechaIni) + " FECHAFIN" + Convert.ToString(FechaFin) + " Categoria=" + Convert.ToString(Categoria);

            IDbCommand cm = Motor.CrearCommand(cnBD);
            string newline = Environment.NewLine;
            string sql = "UPDATE ESTABLECIMIENTOEDUCATIVO_TEO " + newline  + " SET ";
            // The no-op assignment lets every optional column be added as "," plus an assignment;
            // if nothing is supplied, the UPDATE still runs and leaves the row as it was.
            string sqlCodigo= @" CODDEPENDENCIA = CODDEPENDENCIA ";

            // The WHERE matches the code exactly, unlike the prefix match the group-value methods
            // use.
            string sqlClave = newline + @" WHERE CODDEPENDENCIA = " + Motor.CrearParam(cm, "CODDEPENDENCIA", CodDependencia);

            // Tipo, Zona, NumeroIntegrantes, Estado and DificilAcceso have no "NULL" check, so for
            // them that text is stored as the literal word rather than as a database null.
            if (Tipo != null && Tipo != DBNull.Value && !String.IsNullOrWhiteSpace(Tipo.ToString()))
                sqlCodigo += "," + newline + " Tipo = " + Motor.CrearParam(cm, "Tipo", Tipo);

            // For this column and the others with the same check, the exact text "NULL"
            // (case-sensitive) becomes DBNull.Value, which clears the column.
            if (CodEstablecimientoPadre != null && CodEstablecimientoPadre != DBNull.Value && !String.IsNullOrWhiteSpace(CodEstablecimientoPadre.ToString()))
           {
              if(CodEstablecimientoPadre.ToString().Equals("NULL"))
                  CodEstablecimientoPadre=  DBNull.Value;
                    // Despite its indentation, this line is inside the braces but outside the
                    // inner if, so the assignment is added whether or not the value was turned
                    // into DBNull.
                    sqlCodigo += "," + newline + " CODESTABLECIMIENTOPADRE = " + Motor.CrearParam(cm, "CODESTABLECIMIENTOPADRE", CodEstablecimientoPadre);
            }

            if (Zona != null && Zona != DBNull.Value && !String.IsNullOrWhiteSpace(Zona.ToString()))
                sqlCodigo += "," + newline + " ZONA = " + Motor.CrearParam(cm, "ZONA", Zona);

            // The check goes through ToString(), so a numeric 0 prints as "0" and is written; zero
            // cannot be used to mean "leave unchanged".
            if (NumeroIntegrantes != null && NumeroIntegrantes != DBNull.Value && !String.IsNullOrWhiteSpace(NumeroIntegrantes.ToString()))
                sqlCodigo += "," + newline + " NUMEROINTEGRANTES = " + Motor.CrearParam(cm, "NUMEROINTEGRANTES", NumeroIntegrantes);
            
            // Example: Direccion "NULL" clears DIRECCION, Direccion "  " leaves it unchanged, and
            // Direccion "Calle 1" stores that text.
            if (Direccion != null && Direccion != DBNull.Value && !String.IsNullOrWhiteSpace(Direccion.ToString()))
            {
                if (Direccion.ToString().Equals("NULL"))
                    Direccion = DBNull.Value;
                sqlCodigo += "," + newline + " DIRECCION = " + Motor.CrearParam(cm, "DIRECCION", Direccion);
            }
            if (Telefono != null && Telefono != DBNull.Value && !String.IsNullOrWhiteSpace(Telefono.ToString()))
            {
                if (Telefono.ToString().Equals("NULL"))
                    Telefono = DBNull.Value;
                sqlCodigo += "," + newline + " TELEFONO = " + Motor.CrearParam(cm, "TELEFONO", Telefono);
            }
            // Estado is written only when it prints as non-blank text; there is no way here to
            // clear it to NULL.
            if (Estado != null && Estado != DBNull.Value && !String.IsNullOrWhiteSpace(Estado.ToString()))
                sqlCodigo += "," + newline + " ESTADO = " + Motor.CrearParam(cm, "ESTADO", Estado);
                       
            if (Calendario != null && Calendario != DBNull.Value && !String.IsNullOrWhiteSpace(Calendario.ToString()))
            {
                if (Calendario.ToString().Equals("NULL"))
                    Calendario = DBNull.Value;
                sqlCodigo += "," + newline + " CALENDARIO = " + Motor.CrearParam(cm, "CALENDARIO", Calendario);
            }
               
            if (Jornada != null && Jornada != DBNull.Value && !String.IsNullOrWhiteSpace(Jornada.ToString()))
            {
                if (Jornada.ToString().Equals("NULL"))
                    Jornada = DBNull.Value;
                sqlCodigo += "," + newline + " JORNADA = " + Motor.CrearParam(cm, "JORNADA", Jornada);
            }
              
            if (Resguardo != null && Resguardo != DBNull.Value && !String.IsNullOrWhiteSpace(Resguardo.ToString()))
            {
                if (Resguardo.ToString().Equals("NULL"))
                    Resguardo = DBNull.Value;
                sqlCodigo += "," + newline + " RESGUARDO = " + Motor.CrearParam(cm, "RESGUARDO", Resguardo);
            }
                
            if(Etnia!=null && Etnia != DBNull.Value && !String.IsNullOrWhiteSpace(Etnia.ToString()))
            {
                if (Etnia.ToString().Equals("NULL"))
                    Etnia = DBNull.Value;
                sqlCodigo += "," + newline + " ETNIA = " + Motor.CrearParam(cm, "ETNIA", Etnia);
            }
            if (ManejaDiscapacitados != null && ManejaDiscapacitados != DBNull.Value && !String.IsNullOrWhiteSpace(ManejaDiscapacitados.ToString()))
            {
                if (ManejaDiscapacitados.ToString().Equals("NULL"))
                    ManejaDiscapacitados = DBNull.Value;
                sqlCodigo += "," + newline + " MANEJADISCAPACITADOS = " + Motor.CrearParam(cm, "MANEJADISCAPACITADOS", ManejaDiscapacitados);
            }
              
            if (DificilAcceso != null && DificilAcceso != DBNull.Value && !String.IsNullOrWhiteSpace(DificilAcceso.ToString()))
                sqlCodigo += "," + newline + " DIFICILACCESO = " + Motor.CrearParam(cm, "DIFICILACCESO", DificilAcceso);
            // A DateTime argument always prints as non-blank text, so once passed it is always
            // written; only null, DBNull, blank text or "NULL" change that.
            if (FechaIni != null && FechaIni != DBNull.Value && !String.IsNullOrWhiteSpace(FechaIni.ToString()))
            {
                if (FechaIni.ToString().Equals("NULL"))
                    FechaIni = DBNull.Value;
                sqlCodigo += "," + newline + " FECHAINI = " + Motor.CrearParam(cm, "FECHAINI", FechaIni);
            }
              
            if (FechaFin != null && FechaFin != DBNull.Value && !String.IsNullOrWhiteSpace(FechaFin.ToString()))
            {
                if (FechaFin.ToString().Equals("NULL"))
                    FechaFin = DBNull.Value;
                sqlCodigo += "," + newline + " FECHAFIN = " + Motor.CrearParam(cm, "FECHAFIN", FechaFin);
            }
                
            if (Categoria != null && Categoria != DBNull.Value && !String.IsNullOrWhiteSpace(Categoria.ToString()))
            {
                if (Categoria.ToString().Equals("NULL"))
                    Categoria = DBNull.Value;
                sqlCodigo += "," + newline + " CATEGORIA = " + Motor.CrearParam(cm, "CATEGORIA", Categoria);
            }
                

            // Example: Zona "U", Telefono "NULL" and everything else null gives UPDATE
            // ESTABLECIMIENTOEDUCATIVO_TEO SET CODDEPENDENCIA = CODDEPENDENCIA, ZONA = p1,
            // TELEFONO = p2 WHERE CODDEPENDENCIA = p0, with p2 bound to DBNull.
            cm.CommandText = sql + " " + sqlCodigo + " " + sqlClave;
            // The permission check comes after the SQL is built but before it runs; if it or the
            // update throws, the explicit Dispose at the end is not reached.
            Motor.Seguridad.Permiso("EstablecimientoEducativo", "U");
            Motor.EjecutarNoQuery(cm);
            Motor.Auditoria.Pista("EO", "EstablecimientoEducativo", "U", nuevoValor);

            cm.Dispose();
        }
     


        /// <summary>
        /// Builds a list of filter conditions on a new command and hands it back to the caller:
        /// each supplied filter appends " AND column = placeholder" and registers its parameter.
        /// The text holds only these conditions, so it has to follow a WHERE clause that already
        /// has a first condition.
        /// </summary>
        public IDbCommand CargarFiltro(string CodDependencia, string CodEstablecimiento, string zona, decimal jornada, string TipoDependencia)
        {
            IDbCommand cm;

            cm = Motor.CrearCommand(cnBD);
            {
                // Blank or whitespace-only codes are treated as "no filter", just like null.
                if (!string.IsNullOrWhiteSpace(CodDependencia))
                    cm.CommandText += " AND CODDEPENDENCIA = " + Motor.CrearParam(cm, "CODDEPENDENCIA", CodDependencia);

                // jornada 0 means "no filter", so a jornada whose code is 0 can never be selected
                // through this method.
                if (jornada != 0)
                    cm.CommandText += " AND CODJORNADAEDUCATIVA = " + Motor.CrearParam(cm, "JORNADA", jornada);

                if (!string.IsNullOrWhiteSpace(zona))
                    cm.CommandText += " AND CODZONA = " + Motor.CrearParam(cm, "ZONA", zona);

                // The establishment filter is on CODESTABLECIMIENTOPADRE, so it selects the
                // children of that establishment, not the establishment itself.
                if (!string.IsNullOrWhiteSpace(CodEstablecimiento))
                    cm.CommandText += " AND CODESTABLECIMIENTOPADRE = " + Motor.CrearParam(cm, "ESTABLECIMIENTO", CodEstablecimiento);

                if (!string.IsNullOrWhiteSpace(TipoDependencia))
                    cm.CommandText += " AND CODTIPO = " + Motor.CrearParam(cm, "TIPO", TipoDependencia);

                // The command is returned undisposed with its parameters attached; the caller owns
                // it and must dispose it. With no filters set, CommandText stays as CrearCommand
                // left it.
                return cm;
            }
        }

        /// <summary>
        /// Returns the dependencia's name only when the dependencia is flagged Activa 'S' and its
        /// structure in Estructura_TEO has Estado 'A'. Otherwise it returns the empty default, so
        /// callers cannot tell an inactive code from an unknown one.
        /// </summary>
        public string ValidaDependenciaActiva(string sCodDependencia)
        {      

            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "select DEP.dependencia from Dependencia_TEO DEP, Estructura_TEO EST where DEP.CodEstructura=est.CodEstructura  and DEP.Activa= 'S'  and  EST.Estado='A'  and dep.coddependencia = " + Motor.CrearParam(cm, "coddependencia", sCodDependencia);
                // ToString() is applied to the scalar, so a DBNull or the "" default both come
                // back as an empty string rather than null.
                return Motor.LeerEscalar(cm, "").ToString();
            }

        }


    }
}
