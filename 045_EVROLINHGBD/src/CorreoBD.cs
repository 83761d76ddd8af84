using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.Comun;
using System.Runtime.Remoting;


namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Every command runs on the single connection created in the constructor. Query results are
    /// loaded into the tables of dsCorreo. Each insert or delete writes an audit trail entry with
    /// code "I" or "D", and the audited reads use "S".
    /// </summary>
    public class CorreoBD : BaseBD
    {

        public CorreoDs dsCorreo;
        IDbConnection cnBD;
        IDbCommand dcInsCorreo;
        IDbCommand dcDelCorreo;
        IDbCommand dcDelSolicitud;
        IDbCommand dcInsCorreoSolicitud;

        public CorreoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsCorreo = new CorreoDs();
            cnBD = this.Motor.CrearConnection();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                // Para liberar objetos, 
                if (dcDelCorreo != null)
                    dcDelCorreo.Dispose();

                if (dcDelSolicitud != null)
                    dcDelSolicitud.Dispose();

                if (dcInsCorreoSolicitud != null)
                    dcInsCorreoSolicitud.Dispose();

                if (dcInsCorreo != null)
                    dcInsCorreo.Dispose();

            }
            // The fields are cleared even when disposing is false, so a second Dispose call finds
            // nothing left to release.
            cnBD = null;
            dcDelCorreo = null;
            dcDelSolicitud = null;
            dcInsCorreoSolicitud = null;
            dcInsCorreo = null;

            // Llamar al Dispose de la base
            base.Dispose(disposing);
        }



        public void CargarCorreo()
        {
            // crea el comando que carga los datos en la tabla Correo
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar

                dc.CommandText = "Select CodCorreo,Para,Asunto,Cuerpo,Formato from Correo_TH ";

                // asigna los datos a la tabla Correo del Data Set
                this.Motor.CargarDatos(dsCorreo.Correo, dc);
            }
        }

        public decimal ObtenerMaximaSecuenciaCorreo(string Para)
        {
            decimal pMax;
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "select max(codcorreo) from correo_th where para =" + this.Motor.CrearParam(dc, "Para", Para);
                // The "0" default is what gets parsed when the query returns no value. A recipient
                // with no mail in Correo_TH therefore yields 0.
                pMax = decimal.Parse(this.Motor.LeerEscalar(dc, "0").ToString());
            }
            return pMax;
        }

        public void CargarCorreo2(decimal CodCorreo)
        {
            // crea el comando que carga los datos en la tabla Correo
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "Select CodCorreo,Para,Asunto,Cuerpo,Formato from Correo_TH Where Codcorreo =" + this.Motor.CrearParam(dc, "CodCorreo", CodCorreo);
                // asigna los datos a la tabla Correo del Data Set
                this.Motor.CargarDatos(dsCorreo.Correo, dc);
                // The whole Correo table is serialized after the load, so the "S" record contains
                // every row the table holds at that moment.
                string js = this.Motor.Auditoria.SerializarJson(dsCorreo.Tables["Correo"]);
                this.Motor.Auditoria.Pista("HG", "Correo", "S", js);
            }
        }

        public void SeleccionarCorreo(decimal CodCorreo, bool auditoriaConsulta)
        {
            // The row is loaded unless the provider is SqlClient and a transaction is active. In
            // that case the method does nothing and dsCorreo.Correo is left as it was.
            if ((this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient) || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                // crea el comando que carga los datos en la tabla Correo
                using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
                {
                    // elige los datos a mostrar
                    dc.CommandText = "Select CodCorreo,Para,Asunto,Cuerpo,Formato from Correo_TH Where Codcorreo =" + this.Motor.CrearParam(dc, "CodCorreo", CodCorreo);
                    // asigna los datos a la tabla Correo del Data Set
                    this.Motor.CargarDatos(dsCorreo.Correo, dc);
                }
            }
        }

        public void CargarPlantilla(string CodCorreoPlantilla)
        {
            // crea el comando que carga los datos en la tabla Plantilla
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "Select Formato,Asunto,PlantillaCuerpo from CorreoPlantilla_TH where CodCorreoPlantilla=" + this.Motor.CrearParam(dc, "CodCorreoPlantilla", CodCorreoPlantilla);
                // asigna los datos a la tabla Plantilla del Data Set
                this.Motor.CargarDatos(dsCorreo.Plantilla, dc);
                // The loaded template rows are recorded in the trail as a read ("S") of
                // CorreoPlantilla.
                string js = this.Motor.Auditoria.SerializarJson(dsCorreo.Tables["Plantilla"]);
                this.Motor.Auditoria.Pista("HG", "CorreoPlantilla", "S", js);
            }
        }

        public void CargarSolicitud()
        {
            // crea el comando que carga los datos en la tabla Solicitud
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "Select CodCorreoSolicitud,CorreoSolicitudTipo,ParamXML from CorreoSolicitud_TH";
                // asigna los datos a la tabla Solicitud del Data Set
                this.Motor.CargarDatos(dsCorreo.Solicitud, dc);
            }
        }

        public void SeleccionarSolicitud(decimal codCorreoSolicitud, bool auditoriaConsulta)
        {
            // This is the same rule as SeleccionarCorreo: nothing is loaded under SqlClient while
            // a transaction is active.
            if ((this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient) || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                // crea el comando que carga los datos en la tabla Solicitud
                using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
                {
                    // elige los datos a mostrar
                    dc.CommandText = "Select CodCorreoSolicitud,CorreoSolicitudTipo,ParamXML from CorreoSolicitud_TH WHERE CodCorreoSolicitud = " + this.Motor.CrearParam(dc, "codCorreoSolicitud", codCorreoSolicitud);
                    // asigna los datos a la tabla Solicitud del Data Set
                    this.Motor.CargarDatos(dsCorreo.Solicitud, dc);
                }
            }
        }
        public void CargarEmail(string Rol, string Entidad)
        {
            // crea el comando que carga los datos en correo
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "Select EMail from Usuario_VAH U,RolUsuario_VAH RU where U.Entidad = RU.Entidad  and U.Usuario = RU.Usuario and EMail is not null and U.Entidad=" + this.Motor.CrearParam(dc, "Entidad", Entidad) + " and RU.Rol=" + this.Motor.CrearParam(dc, "Rol", Rol);

                // asigna los datos a la tabla EMail del Data Set
                this.Motor.CargarDatos(dsCorreo.EMail, dc);
            }
        }

        public void CargarEmail(string CodProceso)
        {
            // crea el comando que carga los datos en correo
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "select correos EMail from DEPURACIONPROCESO_TPP where CODDEPURACIONPROCESO = " + this.Motor.CrearParam(dc, "CodProceso");
                // The parameter is declared without a value in the SQL text and filled in here
                // before the command executes.
                this.Motor.ValorParam(dc, "CodProceso", CodProceso);

                // asigna los datos a la tabla EMail del Data Set
                this.Motor.CargarDatos(dsCorreo.EMail, dc);
            }
        }

        public void CargarEmailEL(string Email, decimal CodEmpleado)
        {
            // crea el comando que carga los datos en correo
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "Select Email From Empleado_TPP  Where " + this.Motor.Sql.Upper("Email") + " = " + this.Motor.CrearParam(dc, "Email") + " And CodEmpleado = " + this.Motor.CrearParam(dc, "CodEmpleado");
                // The value is upper-cased to match the Upper() applied to the column. A null
                // Email throws a NullReferenceException.
                this.Motor.ValorParam(dc, "Email", Email.ToString().ToUpper());
                this.Motor.ValorParam(dc, "CodEmpleado", CodEmpleado);

                // asigna los datos a la tabla EMail del Data Set
                this.Motor.CargarDatos(dsCorreo.EMail, dc);
            }
        }

        public string CargarEmailUE(string Email, decimal CodTipoDocumento, string NumeroDocumento)
        {
            cnBD = this.Motor.CrearConnection();
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "SELECT EMAIL FROM USUARIOEXTERNO_TH\r\n" +
                                 "\t\t\t\t    WHERE " + this.Motor.Sql.Upper("EMAIL") + " = " + this.Motor.CrearParam(dc, "Email", Email.ToUpper()) + "\r\n" +
                                 "\t\t\t\t    AND CODTIPODOCUMENTO = " + this.Motor.Sql.Numero(CodTipoDocumento) + "\r\n" +
                                 "                    AND NUMERODOCUMENTO = " + this.Motor.CrearParam(dc, "NumeroDocumento", NumeroDocumento);

                // The "" default makes the method return an empty string when no external user
                // matches.
                string emailDestino = this.Motor.LeerEscalar(dc, "").ToString();
                return emailDestino;
            }
        }

        public int BorrarCorreo(decimal CodCorreo)
        {
            // The delete command is built once per instance and reused. Its parameter is created
            // here a single time, and only its value changes on each call.
            if (dcDelCorreo == null)
            {
                dcDelCorreo = this.Motor.CrearCommand(cnBD);
                dcDelCorreo.CommandText = "Delete from Correo_TH where CodCorreo=" +
                                          this.Motor.CrearParam(dcDelCorreo, "CodCorreo");
            }

            this.Motor.ValorParam(dcDelCorreo, "CodCorreo", CodCorreo);
            // The row is read before the delete so the audit record keeps the values being
            // removed. If SeleccionarCorreo skips the load (SqlClient with an active transaction),
            // the table keeps whatever rows it already held, and those rows are what gets
            // serialized.
            this.SeleccionarCorreo(CodCorreo, true);
            string js = this.Motor.Auditoria.SerializarJson(dsCorreo.Tables["Correo"]);
            int ret = this.Motor.EjecutarNoQuery(dcDelCorreo);
            // The trail is written only after the delete has run. If EjecutarNoQuery throws, no
            // "D" record is written.
            this.Motor.Auditoria.Pista("HG", "Correo", "D", js);
            return ret;
        }

        public int BorrarSolicitud(decimal CodCorreoSolicitud)
        {
            if (dcDelSolicitud == null)
            {
                dcDelSolicitud = this.Motor.CrearCommand(cnBD);
                dcDelSolicitud.CommandText = "Delete from CorreoSolicitud_TH where CodCorreoSolicitud=" +
                                             this.Motor.CrearParam(dcDelSolicitud, "CodCorreoSolicitud");
            }

            this.Motor.ValorParam(dcDelSolicitud, "CodCorreoSolicitud", CodCorreoSolicitud);
            // The row is read before the delete so the "D" audit record holds the removed request.
            // This has the same active-transaction caveat as BorrarCorreo.
            this.SeleccionarSolicitud(CodCorreoSolicitud, true);
            string js = this.Motor.Auditoria.SerializarJson(dsCorreo.Tables["Solicitud"]);
            int ret = this.Motor.EjecutarNoQuery(dcDelSolicitud);
            this.Motor.Auditoria.Pista("HG", "CorreoSolicitud", "D", js);
            return ret;
        }

        /// <summary>
        /// Se crea una nueva solicitud de correo.
        /// </summary>
        /// <param name="CorreoSolicitudTipo"></param>
        /// <param name="ParamXML"></param>
        public void InsertarCorreoSolicitud(string CorreoSolicitudTipo, string ParamXML)
        {
            // The command text and its three parameters are created on the first call only, and
            // later calls just assign new values.
            if (dcInsCorreoSolicitud == null)
            {
                dcInsCorreoSolicitud = this.Motor.CrearCommand(cnBD);
                dcInsCorreoSolicitud.CommandText = "Insert Into CorreoSolicitud_TH( CodCorreoSolicitud,CorreoSolicitudTipo,ParamXML)"
                + " Values (" + this.Motor.CrearParam(dcInsCorreoSolicitud, "CodCorreoSolicitud") + "," + this.Motor.CrearParam(dcInsCorreoSolicitud, "CorreoSolicitudTipo") + "," + this.Motor.CrearParam(dcInsCorreoSolicitud, "ParamXML") + ")";
            }

            // The key comes from the global sequence "CorreoSolicitud", not from the caller.
            // InsertarCorreo, by contrast, expects the caller to supply CodCorreo.
            long codSecuencial = this.Motor.ValorSecuenciaGlobal("CorreoSolicitud");

            this.Motor.ValorParam(dcInsCorreoSolicitud, "CodCorreoSolicitud", codSecuencial);
            this.Motor.ValorParam(dcInsCorreoSolicitud, "CorreoSolicitudTipo", CorreoSolicitudTipo);
            this.Motor.ValorParam(dcInsCorreoSolicitud, "ParamXML", ParamXML);
            this.Motor.EjecutarNoQuery(dcInsCorreoSolicitud);
            // The new row is read back after the insert so the "I" audit record shows what was
            // stored. The sequence value is a long and is converted because SeleccionarSolicitud
            // takes a decimal.
            this.SeleccionarSolicitud(Convert.ToDecimal(codSecuencial), true);
            string js = this.Motor.Auditoria.SerializarJson(dsCorreo.Tables["Solicitud"]);
            this.Motor.Auditoria.Pista("HG", "CorreoSolicitud", "I", js);
        }

        public void InsertarCorreo(decimal CodCorreo, string Para, string Asunto, string Cuerpo, string Formato)
        {
            if (dcInsCorreo == null)
            {
                dcInsCorreo = this.Motor.CrearCommand(cnBD);
                dcInsCorreo.CommandText = "Insert Into Correo_TH( CodCorreo,Para,Asunto,Cuerpo,Formato)"
                + " Values (" + this.Motor.CrearParam(dcInsCorreo, "CodCorreo") + "," + this.Motor.CrearParam(dcInsCorreo, "Para") + "," + this.Motor.CrearParam(dcInsCorreo, "Asunto") + "," + this.Motor.CrearParam(dcInsCorreo, "Cuerpo") + "," + this.Motor.CrearParam(dcInsCorreo, "Formato") + ")";
            }
            this.Motor.ValorParam(dcInsCorreo, "CodCorreo", CodCorreo);
            this.Motor.ValorParam(dcInsCorreo, "Para", Para);
            this.Motor.ValorParam(dcInsCorreo, "Asunto", Asunto);
            this.Motor.ValorParam(dcInsCorreo, "Cuerpo", Cuerpo);
            this.Motor.ValorParam(dcInsCorreo, "Formato", Formato);
            this.Motor.EjecutarNoQuery(dcInsCorreo);
            // The inserted row is reselected so the audit trail records the stored values under
            // code "I".
            this.SeleccionarCorreo(CodCorreo, true);
            string js = this.Motor.Auditoria.SerializarJson(dsCorreo.Tables["Correo"]);
            this.Motor.Auditoria.Pista("HG", "Correo", "I", js);
        }

        /// <summary>
        /// Inserta un nuevo correo solicitud
        /// </summary>
        /// <param name="Rol">rol</param>
        /// <param name="CodCorreoPlantilla">codigoCorreoPlantilla</param>
        /// <param name="Detalle">detalle</param>
        public void InsertarCorreoSolicitudPista(string Rol, string CodCorreoPlantilla, string Detalle)
        {
            // The detail is cut to its first 200 characters, so a 250-character text keeps
            // characters 0 to 199. A null Detalle throws here.
            if (Detalle.Length > 200) //indicador de tamano del detalle
            {
                Detalle = Detalle.Substring(0, 200);
            }
            paramCorreoSolicitudPista correoSolicitudPista = new paramCorreoSolicitudPista(Rol, CodCorreoPlantilla, Detalle, this.Motor.Certificado.Entidad);
            //Serializando XML
            string xml = Xml.Serializar(correoSolicitudPista);
            // Requests built by this overload are stored with type "PA" and carry the entity from
            // the current certificate.
            this.InsertarCorreoSolicitud("PA", xml);
        }
        public void InsertarCorreoSolicitudPista(string Rol, string CodCorreoPlantilla, string Detalle, string CodProceso, string CorreoFuncionario)
        {
            // This overload allows up to 500 characters and stores the request with type "CHL". It
            // carries the process code and the official's e-mail instead of the entity.
            if (Detalle.Length > 500) //indicador de tamano del detalle
            {
                Detalle = Detalle.Substring(0, 500);
            }
            paramCorreoSolicitudPista correoSolicitudPista = new paramCorreoSolicitudPista(Rol, CodCorreoPlantilla, Detalle, CorreoFuncionario, CodProceso);
            //Serializando XML
            string xml = Xml.Serializar(correoSolicitudPista);
            this.InsertarCorreoSolicitud("CHL", xml);
        }

        public void CargarSMTPTabla()
        {
            // crea el comando que carga la configuracion SMTP
            using (IDbCommand dc = this.Motor.CrearCommand(cnBD))
            {
                // elige los datos a mostrar
                dc.CommandText = "Select SMTPSERVER,SMTPSERVERPORT,SMTPSENDUSERNAME,SMTPSENDPASSWORD,SMTPFROM,SMTPFROMREALNAME,SMTPCCO " +
                                 ",SMTPSSL,SMTPSECURITYPROTOCOL,OAUTH,CLIENTID,CLIENTSECRET,TENANTID " +
                                 "from CONFIGURACIONSMTP_TH ";
                // asigna los datos a la tabla CONFIGURACIONSMTP_TH del Data Set
                this.Motor.CargarDatos(dsCorreo.CONFIGURACIONSMTP_TH, dc);
            }
        }

    }
}
