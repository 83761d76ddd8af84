/*
 * Data access for a queue of change records in IntegracionDUE_TEO and for the dependency hierarchy
 * in Dependencia_TEO, plus a web-service client used to query and confirm remote transactions. The
 * constructor reads settings into the client and builds three reusable commands (insert, filtered
 * select, state update), all on one connection; Seleccionar, Insertar and Actualizar run those
 * commands and are wrapped in permission checks and audit entries. The remaining query and update
 * helpers each build a short-lived command on the same connection and run it at once. Rows with
 * Estado 'C' are the ones the select and the "next/first" transaction queries pick up. Each
 * web-service method builds one request, returns the response or the error as text, and disposes
 * the client afterwards.
 */
using System;
using System.Data;
using System.Configuration;
using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.WS;

namespace EvbeLio.EO.BD
{
	/// <summary>
	/// Owns its connection, commands, dataset and web-service client, and releases the database
	/// objects in Dispose.
	/// </summary>
	public class IntegracionDUEBD : BaseBD
	{
		/// <summary>
		/// Single connection shared by the prebuilt commands and by every command the helper
		/// methods create.
		/// </summary>
		IDbConnection cnBD;
		/// <summary>
		/// Built once in the constructor and reused, so each Insertar or Actualizar call overwrites
		/// the parameter values left by the previous call.
		/// </summary>
		IDbCommand dcIns, dcSel, dcUpd;
		/// <summary>
		/// Filled only by Seleccionar, through daDatos, and read back through
		/// DataSourceIntegracionDUE.
		/// </summary>
		IntegracionDUEDS dsIntegracionDUE;
		/// <summary>
		/// Adapter whose select command is dcSel, so it loads exactly the filtered pending rows.
		/// </summary>
		IDbDataAdapter daDatos;
        /// <summary>
        /// Client for the remote service; it is configured in the constructor and disposed at the
        /// end of every web-service method.
        /// </summary>
        private SyncDUE_V2Service objWS;

        /// <summary>
        /// Settings are read before the database objects are built. The Instr and SubStr helpers
        /// use Motor, so they can only be called after the base constructor has set it.
        /// </summary>
        public IntegracionDUEBD(Motor MotorBD)
			: base(MotorBD)
		{
            // Reads the SinebWSUsuario, SinebWSClave and SinebWSUrl entries from the application
            // configuration.
            var objReader = new AppSettingsReader();
            objWS = new SyncDUE_V2Service();
            try
            {
                // The security header carries the configured user name and the decrypted password,
                // and is attached to the client before the URL is set.
                securityHeader objSecurity = new securityHeader();
                objSecurity.user = objReader.GetValue("SinebWSUsuario", typeof(string)).ToString();
                string strKey = "<clave-encriptacion>";

                // The stored password is decrypted with SeguridadBD.Desencriptar and the fixed key
                // above before it is placed in the header.
                objSecurity.psw = EVROLIN.HG.BD.SeguridadBD.Desencriptar(objReader.GetValue("SinebWSClave", typeof(string)).ToString(), strKey);

                objWS.security = objSecurity;
                objWS.Url = objReader.GetValue("SinebWSUrl", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                // A missing setting or a decryption failure is only written to the console.
                // Construction then continues with whatever header and URL were set up to that
                // point.
                Console.WriteLine(ex.ToString());
            }

            // Encoding and timeout are set outside the try, so they apply even when reading the
            // settings failed. Every web-service method later replaces this timeout with its own
            // value.
            objWS.RequestEncoding = System.Text.Encoding.UTF8;

            objWS.Timeout = 1000;

            dsIntegracionDUE= new IntegracionDUEDS();

			// Connection first, then the three commands bound to it, then the adapter over dcSel.
			// The order matters because each step uses the object made before it.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);

			daDatos = Motor.CrearDataAdapter(dcSel);
			// Each CrearParam call both registers a named parameter on dcIns and returns the
			// placeholder text spliced into the VALUES list. Fecha and FechaModificacion are typed
			// as Date; the rest use the default type.
			dcIns.CommandText = "Insert Into IntegracionDUE_TEO (" +
				"CodTransaccion, AtributoModificado, TipoObjetoModificado, CodError, Establecimiento, Fecha, MensajeError, CodObjeto, Operacion, Origen, ValorAnterior, CodValor, ValorNuevo, Estado, DescripcionPadre, FechaModificacion, Dependencia, CodAlterno" + 
				") Values(" +
				Motor.CrearParam(dcIns, "CodTransaccion") + "," +
				Motor.CrearParam(dcIns, "AtributoModificado") + "," +
				Motor.CrearParam(dcIns, "TipoObjetoModificado") + "," +
				Motor.CrearParam(dcIns, "CodError") + "," +
				Motor.CrearParam(dcIns, "Establecimiento") + "," +
				Motor.CrearParam(dcIns, "Fecha", DbType.Date) + "," +
				Motor.CrearParam(dcIns, "MensajeError") + "," +
				Motor.CrearParam(dcIns, "CodObjeto") + "," +
				Motor.CrearParam(dcIns, "Operacion") + "," +
				Motor.CrearParam(dcIns, "Origen") + "," +
				Motor.CrearParam(dcIns, "ValorAnterior") + "," +
				Motor.CrearParam(dcIns, "CodValor") + "," +
				Motor.CrearParam(dcIns, "ValorNuevo") + "," +
				Motor.CrearParam(dcIns, "Estado") + "," +
				Motor.CrearParam(dcIns, "DescripcionPadre") + "," +
				Motor.CrearParam(dcIns, "FechaModificacion", DbType.Date) + "," +
				Motor.CrearParam(dcIns, "Dependencia") + "," +
				Motor.CrearParam(dcIns, "CodAlterno") +
				")";
			// Selects state 'C' rows whose DescripcionPadre, Dependencia and CodAlterno are all
			// set, and where the upper-cased name of the active level-1 dependency contains either
			// the part of DescripcionPadre before the first '-' or the part after it. Example
			// without a dash, "ABC": Instr returns 0, so the CASE yields the whole value, and the
			// second test starts at 0+1, which is also the whole value.
			dcSel.CommandText = "Select "+
				"CodTransaccion, AtributoModificado, TipoObjetoModificado, CodError, Establecimiento, Fecha, MensajeError, CodObjeto, Operacion, Origen, ValorAnterior, CodValor, ValorNuevo, Estado, DescripcionPadre, Dependencia, CodAlterno " +
				" From IntegracionDUE_TEO " +
                " Where Estado = 'C' And DescripcionPadre Is Not Null And Dependencia Is Not Null And CodAlterno Is Not Null And ((Select " + Motor.Sql.Upper("d.Dependencia ") + @" From Dependencia_TEO d
                        Inner Join Estructura_TEO e on d.CodEstructura = e.CodEstructura
                        Where e.Estado = 'A' and d.Nivel = 1 and d.Activa = 'S') like '%'" + Motor.Sql.Concat() + @"(Case When (" + Instr(@"DescripcionPadre", @"-") + @" > 0) Then " + SubStr(@"DescripcionPadre", @"0", Instr(@"DescripcionPadre", @"-") + @"-1") + @" Else DescripcionPadre End)" + Motor.Sql.Concat() + @"'%' or (Select " + Motor.Sql.Upper("d.Dependencia ") + @" From Dependencia_TEO d
                        Inner Join Estructura_TEO e on d.CodEstructura = e.CodEstructura
                        Where e.Estado = 'A' and d.Nivel = 1 and d.Activa = 'S') like '%'" + Motor.Sql.Concat() + SubStr(@"DescripcionPadre", Instr(@"DescripcionPadre", @"-") + @"+1", Motor.Sql.Length(@"DescripcionPadre")) + Motor.Sql.Concat() + @"'%' ) Order By CodTransaccion ";
			// Updates only Estado and FechaModificacion for one CodTransaccion. Parameters are
			// created in placeholder order: Estado, FechaModificacion, CodTransaccion.
			dcUpd.CommandText = "Update IntegracionDUE_TEO Set " +
				"Estado=" + Motor.CrearParam(dcUpd, "Estado") + 
                " , FechaModificacion="+Motor.CrearParam(dcUpd, "FechaModificacion", DbType.Date) + " Where " +
				"CodTransaccion=" + Motor.CrearParam(dcUpd, "CodTransaccion") + "";
		}

		#region Miembros de IntegracionDUEBD

		/// <summary>
		/// Holds rows only after Seleccionar has loaded them into the dataset.
		/// </summary>
		public System.Data.DataTable DataSourceIntegracionDUE
		{
			get { return dsIntegracionDUE.Tables["IntegracionDUE_TEO"]; }
		}

        /// <summary>
        /// Returns SQL text, not a value. Campo is inserted as a raw expression, while CadenaBuscar
        /// is wrapped in single quotes as a literal.
        /// </summary>
        public string Instr(string Campo, string CadenaBuscar)
        {
            switch (Motor.Certificado.TipoBD)
            {
                // Firebird's instr takes the field first. SQL Server's CHARINDEX takes the search
                // text first, so the arguments are swapped here.
                case EnumTipoBD.Firebird:
                    return "instr(" + Campo + ",'" + CadenaBuscar + "')";
                case EnumTipoBD.SqlServer:
                    return "CHARINDEX('" + CadenaBuscar + "'," + Campo + ")";
                // For any other engine the returned text is an error phrase, and that phrase ends
                // up inside the surrounding SQL.
                default:
                    return "Error en funcion BD.Sql";
            }
        }
        /// <summary>
        /// Inicio and Longitud are inserted verbatim, so callers can pass expressions such as an
        /// Instr call followed by "+1".
        /// </summary>
        public string SubStr(string Campo, string Inicio, string Longitud)
        {
            switch (Motor.Certificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString(" + Campo + "," + Inicio + "," + Longitud + ")";
                case EnumTipoBD.Firebird:
                    return "SubStr(" + Campo + "," + Inicio + "," + Longitud + ")";
                default:
                    return "Error en funcion BD.Sql";
            }
        }

        #region CargarFiltro
        /// <summary>
        /// Returns a new command on the shared connection with no SQL text. The caller must fill it
        /// in and dispose of it.
        /// </summary>
        public IDbCommand CargarFiltro()
        {
            IDbCommand cmdFiltro = Motor.CrearCommand(cnBD);
            return cmdFiltro;
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Managed objects are disposed only when disposing is true. The fields are set to null in
        /// both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsIntegracionDUE.Dispose();
				dcIns.Dispose();
				dcSel.Dispose();
				dcUpd.Dispose();
			}
			cnBD = null;
			dsIntegracionDUE = null;
			dcIns = null;
			dcSel = null;
			dcUpd = null;

			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Sets Estado and a current FechaModificacion on one queue row, using dcUpd.
		/// </summary>
		public void Actualizar(decimal codTransaccion,string estado)
		{
            String strRegAntBit = String.Empty;
			// Audit detail text, built before anything runs. It records the new state and the key.
			strRegAntBit = " Estado="+estado.ToString()+
				" CodTransaccion="+codTransaccion.ToString();
			
			// The permission check for "U" comes before any parameter is set or the update is run.
			Motor.Seguridad.Permiso("IntegracionDUE", "U");
			Motor.ValorParam(dcUpd, "Estado",estado);
			Motor.ValorParam(dcUpd, "FechaModificacion", DateTime.Now);
			Motor.ValorParam(dcUpd, "CodTransaccion",codTransaccion);

			Motor.EjecutarNoQuery(dcUpd);
			
			// The audit entry is written only if the update returns without an exception.
			Motor.Auditoria.Pista("EO", "IntegracionDUE", "U", strRegAntBit);
		}

        /// <summary>
        /// Updates every Dependencia_TEO row that has the old CodAlterno, not just one row. No
        /// permission check and no audit entry is made here.
        /// </summary>
        public void ActualizarCodDane(string codAlternoViejo, string codAlternoNuevo,object fechaIni)
        {
            String strRegAntBit = String.Empty;
            using (IDbCommand cmdHV = Motor.CrearCommand(cnBD))
            {
                // Parameters are created as CodAlternoNuevo, FechaIni, CodAlternoViejo. Their
                // values are then set by name.
                cmdHV.CommandText = " Update Dependencia_TEO " +
                " Set CodAlterno = " + Motor.CrearParam(cmdHV, "CodAlternoNuevo") +
                " ,FechaIni = " + Motor.CrearParam(cmdHV, "FechaIni", DbType.Date) +
                " Where CodAlterno = " + Motor.CrearParam(cmdHV, "CodAlternoViejo");

                Motor.ValorParam(cmdHV, "CodAlternoViejo", codAlternoViejo);
                Motor.ValorParam(cmdHV, "CodAlternoNuevo", codAlternoNuevo);
                Motor.ValorParam(cmdHV, "FechaIni", fechaIni);

                Motor.EjecutarNoQuery(cmdHV);
            }
        }

        /// <summary>
        /// The update text is built step by step, so the optional date clauses appear only when
        /// their values are given.
        /// </summary>
        public void ActualizarEstado(string codDependencia, string estado,object fecha,object fechaIni)
        {
            String strRegAntBit = String.Empty;
            using (IDbCommand cmdHV = Motor.CrearCommand(cnBD))
            {
                cmdHV.CommandText = " Update Dependencia_TEO "+ 
                " Set Activa = " + Motor.CrearParam(cmdHV, "Activa");


                // Only DBNull.Value skips this branch. A C# null is a different object, so it
                // still creates and binds a FechaIni parameter.
                if (fechaIni != DBNull.Value){
                    cmdHV.CommandText += " ,FechaIni = " + Motor.CrearParam(cmdHV, "FechaIni", DbType.Date);
                    Motor.ValorParam(cmdHV, "FechaIni", fechaIni);
                }

                // An absent end date becomes an explicit SQL null, which clears any previous
                // FechaFin instead of leaving it unchanged.
                if (fecha != DBNull.Value)
                {
                    cmdHV.CommandText += " ,FechaFin = " + Motor.CrearParam(cmdHV, "FechaFin", DbType.Date);
                    Motor.ValorParam(cmdHV, "FechaFin", fecha);
                }
                else
                    cmdHV.CommandText += " ,FechaFin = null ";

                // The WHERE clause is appended last, so its placeholder follows every optional
                // one.
                cmdHV.CommandText += " Where CodDependencia = " + Motor.CrearParam(cmdHV, "CodDependencia");

                // Activa and CodDependencia get their values after the optional parameters,
                // because their placeholders were created when the SQL text was built.
                Motor.ValorParam(cmdHV, "Activa", estado);
                Motor.ValorParam(cmdHV, "CodDependencia", codDependencia);

                Motor.EjecutarNoQuery(cmdHV);
            }
        }

        /// <summary>
        /// Changes the type code of one dependency, matched exactly on CodDependencia.
        /// </summary>
        public void ActualizarTipo(string codDependencia,int codDependenciaTipo)
        {
            String strRegAntBit = String.Empty;
            using (IDbCommand cmdHV = Motor.CrearCommand(cnBD))
            {
                cmdHV.CommandText = " Update Dependencia_TEO " +
                " Set CodDependenciaTipo = " + Motor.CrearParam(cmdHV, "CodDependenciaTipo") +
                " Where CodDependencia = " + Motor.CrearParam(cmdHV, "CodDependencia");
                Motor.ValorParam(cmdHV, "CodDependenciaTipo", codDependenciaTipo);
                Motor.ValorParam(cmdHV, "CodDependencia", codDependencia);

                Motor.EjecutarNoQuery(cmdHV);
            }
        }

        /// <summary>
        /// Inserts a copy of an existing dependency under a new code, a new parent and a new start
        /// date.
        /// </summary>
        public void CrearNuevasDependencias(string codDependenciaNuevo, string codPadre, string codDependencia,object fechaIni)
        {
            String strRegAntBit = String.Empty;
            using (IDbCommand cmdHV = Motor.CrearCommand(cnBD))
            {
                // INSERT ... SELECT copies every other column from the source row, including
                // CodAlterno and Activa. If no row has that CodDependencia, nothing is inserted.
                cmdHV.CommandText = " Insert Into Dependencia_TEO (CodDependencia, Dependencia, CodPadre, Nivel, EsGrupo, CodEstructura, CodDependenciaTipo, Activa, FechaIni, FechaFin, Obs, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, CodAlterno, CodEmpleadoResponsable) "+ 
                 " (Select " + Motor.CrearParam(cmdHV, "CodDependenciaNuevo") + ", Dependencia, " + Motor.CrearParam(cmdHV, "CodPadre") + ", Nivel, EsGrupo, CodEstructura, CodDependenciaTipo, Activa, " + Motor.CrearParam(cmdHV, "FechaIni", DbType.Date) + ", FechaFin, Obs, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, CodAlterno, CodEmpleadoResponsable " + 
                 " From Dependencia_TEO " +
                 " Where CodDependencia = " + Motor.CrearParam(cmdHV, "CodDependencia") + ")";

                Motor.ValorParam(cmdHV, "CodDependenciaNuevo", codDependenciaNuevo);
                Motor.ValorParam(cmdHV, "CodPadre", codPadre);
                Motor.ValorParam(cmdHV, "CodDependencia", codDependencia);
                Motor.ValorParam(cmdHV, "FechaIni", fechaIni);

                Motor.EjecutarNoQuery(cmdHV);
            }
        }
        /// <summary>
        /// Despite the parameter name, this matches on CodAlterno.
        /// </summary>
        public bool ExisteCodDependencia(string codDependencia)
        {
            bool existe=false;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select CodDependencia " +
                " From Dependencia_TEO " +
                " Where CodAlterno = " + Motor.CrearParam(cmd, "CodDependencia");

                Motor.ValorParam(cmd, "CodDependencia", codDependencia);

                // True when the scalar read back is non-empty text.
                existe = !String.IsNullOrEmpty(Motor.LeerEscalar(cmd, String.Empty).ToString());
            }
            return existe;
        }

        /// <summary>
        /// Looks the code up by CodDependencia and confirms the value read back is identical to the
        /// input.
        /// </summary>
        public bool ExisteCodDependenciaPorDependencia(string codDependencia)
        {
            string codigoDependencia = String.Empty;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select CodDependencia " +
                " From Dependencia_TEO " +
                " Where CodDependencia = " + Motor.CrearParam(cmd, "CodDependencia");

                Motor.ValorParam(cmd, "CodDependencia", codDependencia);

                codigoDependencia = Motor.LeerEscalar(cmd, String.Empty).ToString();
            }
            // string.Equals is an ordinal, case-sensitive comparison. A code stored with different
            // casing therefore returns false.
            return codigoDependencia.Equals(codDependencia) ? true : false;
        }
        /// <summary>
        /// Counts dependencies whose CodPadre starts with the given code. True when there is at
        /// least one.
        /// </summary>
        public bool ExistenDependenciasACambiarEstado(string codDependencia)
        {
            int contRegistros = 0;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select Count(*) " +
                " From Dependencia_TEO d " +
                " Where d.CodPadre like " + Motor.CrearParam(cmd, "CodDependencia");
                
                // The trailing '%' turns LIKE into a prefix match. For example, "01" matches
                // CodPadre "01", "0102" and "015". Any '%' or '_' already in the input also act as
                // wildcards.
                Motor.ValorParam(cmd, "CodDependencia", codDependencia + "%");

                // The count is read back as text and parsed with int.Parse.
                contRegistros = int.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return contRegistros == 0 ? false : true;
        }

        /// <summary>
        /// Counts rows that share a CodAlterno.
        /// </summary>
        public bool ExistenDependenciasConMismoCodigoAlterno(string codAlterno)
        {
            int contRegistros = 0;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText =
                " Select Count(*) " +
                " From Dependencia_TEO d " +
                " Where d.CodAlterno = " + Motor.CrearParam(cmd, "CodAlterno");

                Motor.ValorParam(cmd, "CodAlterno", codAlterno);

                contRegistros = int.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            // True only for two or more rows. A single matching row gives false.
            return contRegistros > 1 ? true : false;
        }
        /// <summary>
        /// Counts VinculacionDet_TPP rows with TipoReg 2, in dependencies whose type has Opciones 1
        /// or 4, that sit either below the given code or directly in it.
        /// </summary>
        public bool ExistenPersonasActivasEnDependencia(string codDependencia)
        {
            bool existe = false;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText =
                " Select Count(*) " +
                " From VinculacionDet_TPP vd " +
                " Inner Join Dependencia_TEO d on vd.CodDependencia = d.CodDependencia " +
                " Inner Join DependenciaTipo_TEO DT On DT.CodDependenciaTipo = D.CodDependenciaTipo " +
                " Where vd.TipoReg = 2 " +
                " And DT.Opciones in (1,4) " +
                " And (d.CodPadre like " + Motor.CrearParam(cmd, "CodDependencia") + " or vd.CodDependencia = " + Motor.CrearParam(cmd, "CodDependencia2") + ") ";

                // The same code is bound twice under two names. For "05", the first is "05%" for
                // the CodPadre prefix match and the second is "05" for the exact match on
                // vd.CodDependencia.
                Motor.ValorParam(cmd, "CodDependencia", codDependencia +"%");
                Motor.ValorParam(cmd, "CodDependencia2", codDependencia);

                decimal IDConsulta = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                existe = IDConsulta > 0
                    ? true
                    : false;
            }
            return existe;
        }

        /// <summary>
        /// Writes one queue row through dcIns, then may add audit entries depending on
        /// DescripcionPadre.
        /// </summary>
        public void Insertar(decimal codTransaccion, string atributoModificado, string tipoObjetoModificado,
            string codError, decimal establecimiento, DateTime fecha, string mensajeError,
            decimal codObjeto,string operacion,string origen, string valorAnterior, decimal CodValor,
            string valorNuevo, string estado, string descripcionPadre, string dependencia, string codAlterno)
		{
            String strRegAntBit = String.Empty;
			// Every argument here except valorNuevo, dependencia and codAlterno is converted with
			// ToString. A null string in any of those other arguments throws before the permission
			// check or the insert runs.
			strRegAntBit = " CodTransaccion="+codTransaccion.ToString()+
				" AtributoModificado="+atributoModificado.ToString()+
				" TipoObjetoModificado="+tipoObjetoModificado.ToString()+
				" CodError="+codError.ToString()+
				" Establecimiento="+establecimiento.ToString()+
				" Fecha="+fecha.ToString()+
				" MensajeError="+mensajeError.ToString()+
				" CodObjeto="+codObjeto.ToString()+
				" Operacion="+operacion.ToString()+
				" Origen="+origen.ToString()+
				" ValorAnterior="+valorAnterior.ToString()+
				" CodValor="+CodValor.ToString()+
				" ValorNuevo="+valorNuevo+
				" Estado="+estado.ToString()+
				" DescripcionPadre="+descripcionPadre.ToString()+
				" FechaModificacion="+DateTime.Now.ToString()+
				" Dependencia="+dependencia+
				" CodAlterno="+codAlterno;

            // The permission check for "I" comes before any parameter value is set.
            Motor.Seguridad.Permiso("IntegracionDUE", "I");
			Motor.ValorParam(dcIns, "CodTransaccion",codTransaccion);
			Motor.ValorParam(dcIns, "AtributoModificado",atributoModificado);
			Motor.ValorParam(dcIns, "TipoObjetoModificado",tipoObjetoModificado);
			Motor.ValorParam(dcIns, "CodError",codError);
			Motor.ValorParam(dcIns, "Establecimiento",establecimiento);
			// Fecha is passed as short-date text in the current culture, although its parameter
			// was created as DbType.Date.
			Motor.ValorParam(dcIns, "Fecha",fecha.ToShortDateString());
			Motor.ValorParam(dcIns, "MensajeError",mensajeError);
			Motor.ValorParam(dcIns, "CodObjeto",codObjeto);
			Motor.ValorParam(dcIns, "Operacion",operacion);
			Motor.ValorParam(dcIns, "Origen",origen);
			Motor.ValorParam(dcIns, "ValorAnterior",valorAnterior);
            Motor.ValorParam(dcIns, "CodValor", CodValor);
			Motor.ValorParam(dcIns, "ValorNuevo",valorNuevo);
			Motor.ValorParam(dcIns, "Estado",estado);
			Motor.ValorParam(dcIns, "DescripcionPadre",descripcionPadre);
			// FechaModificacion is always the current time, not a value taken from the caller.
			Motor.ValorParam(dcIns, "FechaModificacion",DateTime.Now);
			Motor.ValorParam(dcIns, "Dependencia",dependencia);
			Motor.ValorParam(dcIns, "CodAlterno",codAlterno);

			Motor.EjecutarNoQuery(dcIns);

            // Audit entries are written only after a successful insert and only when
            // DescripcionPadre has text.
            if (!string.IsNullOrWhiteSpace(descripcionPadre))
            {
                // Example: "ABC-XYZ" splits into "ABC" and "XYZ". A trailing dash produces an
                // empty piece, and Contains is true for an empty string.
                var padres = descripcionPadre.Split(new char[] { '-' });
                for (int i = 0; i < padres.Length; i++)
                {
                    // The upper-cased structure name is queried again for each piece, and each
                    // matching piece writes its own audit entry. A value can therefore be audited
                    // zero, one or several times. The match is case-sensitive, so lower-case
                    // pieces never match.
                    if(ObtenerEsctructura().Contains(padres[i]))
			            Motor.Auditoria.Pista("EO", "IntegracionDUE", "I", strRegAntBit);
                }
            }
		}

        /// <summary>
        /// Finds the dependency with a given CodAlterno whose type has the given Opciones value,
        /// and returns it as text.
        /// </summary>
        public string ObtenerCodDependencia(string codAlterno, decimal opciones)
        {
            String codDependencia = String.Empty;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select D.CodDependencia " +
                " From Dependencia_TEO D " +
                " Inner Join DependenciaTipo_TEO DT On DT.CodDependenciaTipo = D.CodDependenciaTipo " +
                " Where D.CodAlterno = " + Motor.CrearParam(cmd, "CodAlterno") +
                " And DT.Opciones = " + Motor.CrearParam(cmd, "Opciones");

                Motor.ValorParam(cmd, "CodAlterno", codAlterno);
                Motor.ValorParam(cmd, "Opciones", opciones);

                codDependencia = Motor.LeerEscalar(cmd, String.Empty).ToString();
            }
            return codDependencia;
        }

        /// <summary>
        /// Returns every dependency sharing the CodAlterno, in a table named "Dependencias". The
        /// data has already been loaded before the command is disposed.
        /// </summary>
        public DataTable ObtenerCodDependenciaPorCodAlterno(string codAlterno)
        {
            DataSet dSet = new DataSet();
            IDbDataAdapter daSet;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select D.CodDependencia " +
                " From Dependencia_TEO D " +
                " Where D.CodAlterno = " + Motor.CrearParam(cmd, "CodAlterno");

                Motor.ValorParam(cmd, "CodAlterno", codAlterno);
                daSet = Motor.CrearDataAdapter(cmd);
                Motor.CargarDatos(dSet, daSet, "Dependencias");
            }
            return dSet.Tables["Dependencias"];
        }

        /// <summary>
        /// Among the children whose CodPadre equals the given code exactly and whose type has
        /// Opciones 1, returns the greatest CodDependencia.
        /// </summary>
        public String ObtenerCodDependenciaPorEstablecimiento(string codDependencia)
        {
            String codigoDependencia = String.Empty;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                // Max is applied to CodDependencia itself, so it follows the database's ordering
                // for that column's type.
                cmd.CommandText = "Select Max(D.CodDependencia) " +
                " From Dependencia_TEO D " +
                " Inner Join DependenciaTipo_TEO DT On DT.CodDependenciaTipo = D.CodDependenciaTipo " +
                " Where D.CodPadre = " + Motor.CrearParam(cmd, "CodDependencia") +
                " And DT.Opciones = 1 ";

                Motor.ValorParam(cmd, "CodDependencia", codDependencia);
                codigoDependencia = Motor.LeerEscalar(cmd, String.Empty).ToString();
            }
            return codigoDependencia;
        }

        /// <summary>
        /// Looks up a dependency type code by its Opciones value.
        /// </summary>
        public String ObtenerCodDependenciaTipo(decimal opciones)
        {
            String codDependenciaTipo = String.Empty;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select CodDependenciaTipo " +
                " From DependenciaTipo_TEO " +
                " Where Opciones = " + Motor.CrearParam(cmd, "Opciones");

                Motor.ValorParam(cmd, "Opciones", opciones); ;

                codDependenciaTipo = Motor.LeerEscalar(cmd, String.Empty).ToString();
            }
            return codDependenciaTipo;
        }

        /// <summary>
        /// Returns the CodEstructura of the active level-1 dependency in the active structure. It
        /// uses the same join and filter as the subqueries in dcSel.
        /// </summary>
        public String ObtenerCodEstructura()
        {
            String CodEstructura = String.Empty;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select e.CodEstructura " +
                @"From Dependencia_TEO d
                Inner Join Estructura_TEO e on d.CodEstructura = e.CodEstructura
                Where e.Estado = 'A' and d.Nivel = 1 and d.Activa = 'S'";
                CodEstructura = Motor.LeerEscalar(cmd, 0).ToString();
            }
            return CodEstructura;
        }
        /// <summary>
        /// Returns the name of that same level-1 dependency in upper case. Insertar uses it for its
        /// audit match.
        /// </summary>
        public String ObtenerEsctructura()
        {
            String estructura = String.Empty;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select d.Dependencia " +
               @"From Dependencia_TEO d
                Inner Join Estructura_TEO e on d.CodEstructura = e.CodEstructura
                Where e.Estado = 'A' and d.Nivel = 1 and d.Activa = 'S'";
                estructura =Motor.LeerEscalar(cmd, 0).ToString();
            }
            // Upper-casing here, and in Motor.Sql.Upper in dcSel, lets the two compare against the
            // same form of the name.
            return estructura.ToUpper();
        }
        // Obtiene la transacccion de la primera peticion pendiente, con estado 'C' 
        public decimal ObtenerCodTransaccionPrimeraPeticion()
        {
            decimal codTransaccion;
            codTransaccion = 0;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select Min(CodTransaccion) " + 
                " From IntegracionDUE_TEO " +
                " Where Estado = 'C' ";
                // The MIN result is read as text and parsed with decimal.Parse, so that text must
                // be numeric.
                codTransaccion = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return codTransaccion;
        }
        /// <summary>
        ///  Metodo para obtener el codTransaccion del ultimo registro exitoso
        /// </summary>
        public decimal ObtenerCodTransaccionUltimaPeticionProcesada()
        {
            decimal codTransaccion;
            codTransaccion = 0;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select Max(CodTransaccion) " +
                " From IntegracionDUE_TEO " +
                " Where Estado = 'P' ";
                // Highest CodTransaccion among rows in state 'P'.
                codTransaccion = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return codTransaccion;
        }
        /// <summary>
        /// Metodo que puede llevar un filtro de DescripcionPadre, para asi filtrar por el DANE del establecimiento
        /// </summary>
        public decimal ObtenerCodTransaccionSiguientePeticionAProcesar()
        {
            decimal codTransaccion;
            codTransaccion = 0;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                // Lowest pending code, excluding 'Jornada' rows. Unlike dcSel, it tests whether
                // the structure name contains the whole DescripcionPadre, does not split on '-',
                // and does not upper-case the name.
                cmd.CommandText = "Select Min(CodTransaccion) " + 
                " From IntegracionDUE_TEO " +
                @" Where Estado = 'C' And TipoObjetoModificado not in ('Jornada') And (Select d.Dependencia 
                        From Dependencia_TEO d
                        Inner Join Estructura_TEO e on d.CodEstructura = e.CodEstructura
                        Where e.Estado = 'A' and d.Nivel = 1 and d.Activa = 'S') like '%'" + 
                Motor.Sql.Concat() + "DescripcionPadre" + Motor.Sql.Concat() + "'%'";
                codTransaccion = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return codTransaccion;
        }

        /// <summary>
        /// Highest CodTransaccion over all rows, whatever their state.
        /// </summary>
        public decimal ObtenerCodTransaccionUltimaPeticion()
        {
            decimal codTransaccion;
            codTransaccion = 0;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select Max(CodTransaccion) " +
                " From IntegracionDUE_TEO ";
                codTransaccion = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                
            }
            return codTransaccion;
        }

        /// <summary>
        /// Dependencies whose CodPadre starts with the given code, ordered by type. The '%' is
        /// added below.
        /// </summary>
        public DataTable ObtenerDependencias(string codDependencia)
        {
            DataSet dSet= new DataSet();
            IDbDataAdapter daSet;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select d.CodDependencia " +
                " From Dependencia_TEO d " +
                " Where d.CodPadre like " + Motor.CrearParam(cmd, "CodDependencia")  +
                " Order By d.CodDependenciaTipo ";
                
                // A prefix match like the one in ExistenDependenciasACambiarEstado, so this list
                // holds the rows counted there.
                Motor.ValorParam(cmd, "CodDependencia", codDependencia + "%");

                daSet = Motor.CrearDataAdapter(cmd);
                Motor.CargarDatos(dSet, daSet, "DatosDependencias");
            }
            return dSet.Tables["DatosDependencias"];
        }

        /// <summary>
        /// Same filter as ObtenerDependencias, but ordered by CodDependencia. The table has the
        /// same name, "DatosDependencias".
        /// </summary>
        public DataTable ObtenerDependenciasACambiarEstado(string codDependencia)
        {
            DataSet dSet = new DataSet();
            IDbDataAdapter daSet;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select d.CodDependencia " +
                " From Dependencia_TEO d " +
                " Where d.CodPadre like " + Motor.CrearParam(cmd, "CodDependencia")  +
                " Order By d.CodDependencia ";
                
                Motor.ValorParam(cmd, "CodDependencia", codDependencia + "%");

                daSet = Motor.CrearDataAdapter(cmd);
                Motor.CargarDatos(dSet, daSet, "DatosDependencias");
            }
            return dSet.Tables["DatosDependencias"];
        }

        /// <summary>
        /// Returns the Dependencia name of one dependency as stored, without upper-casing it.
        /// </summary>
        public string ObtenerNombreEstructura(string codDependencia)
        {
            string nombreEstructura = String.Empty;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = @"Select d.Dependencia
                                            From Dependencia_TEO d
                                            Where d.CodDependencia = " + Motor.CrearParam(cmd, "CodDependencia");

                Motor.ValorParam(cmd, "CodDependencia", codDependencia);

                nombreEstructura = Motor.LeerEscalar(cmd, string.Empty).ToString();
            }
            return nombreEstructura;
        }
        /// <summary>
        /// Reads the Nivel of one dependency and parses it with decimal.Parse.
        /// </summary>
        public decimal ObtenerNivelPorCodDependencia(string codDependencia)
        {
            decimal nivel;
            nivel = 0;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select Nivel " +
                " From Dependencia_TEO " +
                " Where CodDependencia = " + Motor.CrearParam(cmd, "CodDependencia");

                Motor.ValorParam(cmd, "CodDependencia", codDependencia);

                nivel = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return nivel;
        }
        /// <summary>
        /// Reads one transaction from INTEGRACIONDUE_VUEO rather than from the queue table. The
        /// result comes back in a new DataSet, not in dsIntegracionDUE.
        /// </summary>
        public DataTable ObtenerTransaccionActual(decimal CodTransaccion)
        {
            DataSet dSet = new DataSet();
            IDbDataAdapter daSet;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select " +
                "CodTransaccion, AtributoModificado, TipoObjetoModificado, CodError, Establecimiento, Fecha, MensajeError, CodObjeto, Operacion, Origen, ValorAnterior, CodValor, ValorNuevo, Estado, DescripcionPadre, Dependencia, CodAlterno " +
                " From INTEGRACIONDUE_VUEO " +
                " Where CodTransaccion = " + Motor.CrearParam(cmd, "CodTransaccion");
                Motor.ValorParam(cmd, "CodTransaccion", CodTransaccion);
                daSet = Motor.CrearDataAdapter(cmd);
                Motor.CargarDatos(dSet, daSet, "DatoSeleccionado");
            }
            return dSet.Tables["DatoSeleccionado"];

        }
        /// <summary>
        /// The permission check for "S" runs before loading. The audit entry is written after the
        /// load, with an empty detail.
        /// </summary>
        public void Seleccionar()
		{
            Motor.Seguridad.Permiso("IntegracionDUE", "S");
			// Loads into the IntegracionDUE_TEO table that DataSourceIntegracionDUE exposes, using
			// dcSel's filter.
			Motor.CargarDatos(dsIntegracionDUE, daDatos, "IntegracionDUE_TEO");
			Motor.Auditoria.Pista("EO", "IntegracionDUE", "S", "");
		}

        #region Web Service SINEB
        /// <summary>
        /// Metodo para confirmar una transaccíon determinada.
        /// </summary>
        public String ConfirmarTransaccion(long codTransaccion, Boolean confirmacion)
        {
            // Starts empty. On success it holds the response's ToString text; on failure it holds
            // the exception message.
            string respuestaws = "";
            try
            {
            confirmTransactionResponse confirmTransaction1 = new confirmTransactionResponse();
            confirmTransaction confirmTransaction = new confirmTransaction();
            confirmTransaction.idTransaccion = codTransaccion;
            confirmTransaction.idTransaccionSpecified = true;
            confirmTransaction.confirmacion = confirmacion;
            // Each web-service method sets its own timeout before calling, which replaces the
            // value set in the constructor.
            this.objWS.Timeout = 2000;
            confirmTransaction1 = this.objWS.confirmTransaction(confirmTransaction);
            respuestaws = confirmTransaction1.ToString();
            }
            catch (Exception ex)
            {
                // Any exception becomes its message and is returned in place of the response text,
                // so the caller gets a string in both cases.
                respuestaws = ex.Message;
            }
            finally
            {
                // The client is disposed after every call, whether the call succeeded or failed.
                this.objWS.Dispose();
            }
            return respuestaws;
        }
        /// <summary>
        /// Metodo para intentar que una transacción determinada se realice de nuevo.
        /// </summary>
        public String IntentarTransaccionNuevamente(long codTransaccion)
        {
            String resultado = "";
            try
            {
                tryAgainTransactionResponse tryAgainTransaction1 = new tryAgainTransactionResponse();
                tryAgainTransaction tryAgainTransaction = new tryAgainTransaction();
                tryAgainTransaction.idTransaccion = codTransaccion;
                tryAgainTransaction.idTransaccionSpecified = true;
                // The id set above is the only data sent with this request.
                this.objWS.Timeout = 2000;
                tryAgainTransaction1 = this.objWS.tryAgainTransaction(tryAgainTransaction);
                resultado = tryAgainTransaction1.ToString();
            }
            catch (Exception ex)
            {
                resultado = ex.Message;
            }
            finally
            {
                this.objWS.Dispose();
            }
            return resultado;
        }
        /// <summary>
        /// Metodo para obtener el establecimiento de acuerdo a un consecutivo
        /// </summary>
        public String ObtenerEstablecimientoPorId(int establecimientoId)
        {
            String respuestaws = "";
            try
            {
                getEstablecimientoByIDResponse getEstablecimientoByIDResponse1 = new getEstablecimientoByIDResponse();
                getEstablecimientoByID getEstablecimientoByID = new getEstablecimientoByID();
                // The id is copied onto the request, and its Specified flag is set to true.
                getEstablecimientoByID.idEstablecimiento = establecimientoId;
                getEstablecimientoByID.idEstablecimientoSpecified = true;
                this.objWS.Timeout = 2000;
                getEstablecimientoByIDResponse1 = this.objWS.getEstablecimientoByID(getEstablecimientoByID);
                respuestaws = getEstablecimientoByIDResponse1.ToString();
            }
            catch (Exception ex)
            {
                respuestaws = ex.Message;
            }
            finally
            {
                this.objWS.Dispose();
            }
            return respuestaws;
        }
        /// <summary>
        /// Metodo para obtener los establecimientos de la secretaria de educación.
        /// </summary>
        public String ObtenerSecretariasPorId()
        {
            String respuestaws = "";
            try
            {
                getEstablecimientosBySecretaria getEstablecimientosBySecretaria = new getEstablecimientosBySecretaria();
                // The secretaria id is fixed at 1, whatever the caller wants. This call gets a
                // longer timeout than the others.
                getEstablecimientosBySecretaria.idSecretaria = 1;
                getEstablecimientosBySecretaria.idSecretariaSpecified = true;
                this.objWS.Timeout = 3000;
                respuestaws = this.objWS.getEstablecimientosBySecretaria(getEstablecimientosBySecretaria).ToString();
            }
            catch (Exception ex)
            {
                respuestaws = ex.Message;
            }
            finally
            {
                this.objWS.Dispose();
            }
            return respuestaws;
        }
        /// <summary>
        /// Metodo para obtener la perspectiva de organización correspondiente a una jerarquia.
        /// </summary>
        public String ObtenerJerarquiaPorId(long codJerarquia)
        {
            String respuestaws = "";
            try
            {
                getJerarquiaByIDResponse getJerarquiaByIDResponse1 = new getJerarquiaByIDResponse();
                getJerarquiaByID getJerarquiaByID = new getJerarquiaByID();
                getJerarquiaByID.idJerarquia = codJerarquia;
                getJerarquiaByID.idJerarquiaSpecified = true;
                // Same shape as the other lookups: build the request, set the timeout, call, and
                // return the text.
                this.objWS.Timeout = 2000;
                getJerarquiaByIDResponse1 = this.objWS.getJerarquiaByID(getJerarquiaByID);
                respuestaws = getJerarquiaByIDResponse1.ToString();
            }
            catch (Exception ex)
            {
                respuestaws = ex.Message;
            }
            finally
            {
                this.objWS.Dispose();
            }
            return respuestaws;
        }
        /// <summary>
        /// Metodo para obtener la información de la sede a partir de su consencutivo.
        /// </summary>
        public String ObtenerSedePorId(int sedeId)
        {
            String respuestaws = "";
            try
            {
                getSedeByIDResponse getSedeByIDResponse1 = new getSedeByIDResponse();
                getSedeByID getSedeByID = new getSedeByID();
                getSedeByID.idSede = sedeId;
                getSedeByID.idSedeSpecified = true;
                // Same shape as the other lookups: build the request, set the timeout, call, and
                // return the text.
                this.objWS.Timeout = 2000;
                getSedeByIDResponse1 = this.objWS.getSedeByID(getSedeByID);
                respuestaws = getSedeByIDResponse1.ToString();
            }
            catch (Exception ex)
            {
                respuestaws = ex.Message;
            }
            finally
            {
                this.objWS.Dispose();
            }
            return respuestaws;
        }
        /// <summary>
        /// Metodo para obtener la siguiente transacción pendiente.
        /// </summary>
        public String ObtenerSiguienteTransaccion()
        {
            String respuestaws = "";
            try
            {
                nextTransactionResponse nextTransactionResponse1 = new nextTransactionResponse();
                // The request carries no id. The overload below sends a specific transaction id
                // instead.
                nextTransaction nextTransaction = new nextTransaction();
                this.objWS.Timeout = 2000;
                nextTransactionResponse1 = this.objWS.nextTransaction(nextTransaction);
                respuestaws = nextTransactionResponse1.ToString();
            }
            catch (Exception ex)
            {
                respuestaws = ex.Message;
            }
            finally
            {
                this.objWS.Dispose();
            }
            return respuestaws;
        }
        /// <summary>
        /// Metodo para obtener la transacción siguiente a la indicada.
        /// </summary>
        public String ObtenerSiguienteTransaccion(long CodTransaccion)
        {
            String respuestaws = "";
            try
            {
                nextTransactionByIdResponse nextTransactionByIdResponse1 = new nextTransactionByIdResponse();
                // Sends the given id so the service answers with the transaction that follows it.
                nextTransactionById nextTransactionById = new nextTransactionById();
                nextTransactionById.idTransaccion = CodTransaccion;
                nextTransactionById.idTransaccionSpecified = true;
                this.objWS.Timeout = 2000;
                nextTransactionByIdResponse1 = this.objWS.nextTransactionById(nextTransactionById);
                respuestaws = nextTransactionByIdResponse1.ToString();
            }
            catch (Exception ex)
            {
                respuestaws = ex.Message;
            }
            finally
            {
                this.objWS.Dispose();
            }
            return respuestaws;
        }
        #endregion
        #endregion
    }
}
