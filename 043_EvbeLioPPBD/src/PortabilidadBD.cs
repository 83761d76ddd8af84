/*
 * Reads and writes portability requests through the Motor data layer: the request row, the tables
 * chosen for it, and a history row for each change, plus lookup lists of connections, reasons and
 * tables. Every command is created on the one connection held in cnBD, and values are bound
 * through Motor.CrearParam, which adds a parameter to the command and returns its placeholder text
 * so it can be spliced into the SQL string. Each write is followed by an audit trail entry
 * (Motor.Auditoria.Pista) whose text is the JSON of the row, and the update also records the state
 * read just before it. Queries fill typed PortabilidadDs tables, which the ObtenerModelo overloads
 * turn into entities. A separate region handles execution detail rows and employee links through
 * contexts instead of hand-built SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using Newtonsoft.Json;
using System.Web;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Each instance owns its connection, commands and adapters until Dispose, so one instance
    /// should serve one unit of work. Commands are reused from call to call by resetting
    /// CommandText.
    /// </summary>
    public class PortabilidadBD : BaseBD
    {
        /// <summary>
        /// Dataset filled by both Seleccionar overloads. It is reused across calls.
        /// </summary>
        PortabilidadDs dsPortabilidad;
        /// <summary>
        /// Single connection shared by every command this class creates, including the ones the
        /// Filtro methods build per call.
        /// </summary>
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcInsSolicitudTabla;
        IDbCommand dcInsSolicitudEvolucion;
        IDbCommand dcUpd;
        IDbCommand dcUpdEstado;
        IDbCommand dcSel;
        IDbCommand dcSelFiltroConexion;
        IDbCommand dcSelFiltroMotivo;
        IDbCommand dcSelFiltroTabla;
        IDbCommand dcSelFiltroSolicitudTabla;
        IDbCommand dcSelFiltro;
        IDbCommand dcEliminarSolicitudTabla;
        /// <summary>
        /// Adapter over dcSel, used by both Seleccionar overloads to fill dsPortabilidad.
        /// </summary>
        IDbDataAdapter daDatos;
        IDbDataAdapter daFiltro;
        IDbDataAdapter daFiltroConexion;
        IDbDataAdapter daFiltroMotivo;
        IDbDataAdapter daFiltroTabla;
        IDbDataAdapter daFiltrosolicitudTabla;

        /// <summary>
        /// Public dataset that each Filtro method replaces with a new instance. After a call it
        /// holds the rows of the last query that ran.
        /// </summary>
        public PortabilidadDs dsFiltro;

        /// <summary>
        /// Creates the connection first, because every command is bound to it. Each adapter is then
        /// built over an existing select command, so the commands must exist before the adapters.
        /// </summary>
        public PortabilidadBD(Motor motor) : base(motor)
        {
            this.dsPortabilidad = new PortabilidadDs();
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcInsSolicitudTabla = this.Motor.CrearCommand(this.cnBD);
            this.dcInsSolicitudEvolucion = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.dcSelFiltroConexion = this.Motor.CrearCommand(this.cnBD);
            this.dcSelFiltroMotivo = this.Motor.CrearCommand(this.cnBD);
            this.dcSelFiltroTabla = this.Motor.CrearCommand(this.cnBD);
            this.dcSelFiltroSolicitudTabla = this.Motor.CrearCommand(this.cnBD);
            this.dcSelFiltro = this.Motor.CrearCommand(this.cnBD);
            this.dcEliminarSolicitudTabla = this.Motor.CrearCommand(this.cnBD);
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);
            this.daFiltro = this.Motor.CrearDataAdapter(this.dcSelFiltro);
            this.daFiltroConexion = this.Motor.CrearDataAdapter(this.dcSelFiltroConexion);
            this.daFiltroMotivo = this.Motor.CrearDataAdapter(this.dcSelFiltroMotivo);
            this.daFiltroTabla = this.Motor.CrearDataAdapter(this.dcSelFiltroTabla);
            this.daFiltrosolicitudTabla = this.Motor.CrearDataAdapter(this.dcSelFiltroTabla);
        }

        /// <summary>
        /// Scratch text for the audit entry. Every write method overwrites it before passing it to
        /// Pista, so it never carries meaning from one call to the next.
        /// </summary>
        string sDescPista = string.Empty;
        /// <summary>
        /// Holds the JSON of a request as it was before Actualizar changes it, passed to Pista as
        /// the previous value.
        /// </summary>
        string sValorAnterior = string.Empty;

        /// <summary>
        /// Returns null when no row matches. The request must have the caller's entity,
        /// Motor.Certificado.Entidad, as either its requester or its destination, so another
        /// entity's request also yields null. A select entry is written to the audit trail on every
        /// call.
        /// </summary>
        public Entidades.PortabilidadSolicitud_TPP Seleccionar(decimal codPortabilidadSolicitud)
        {
            // The second condition uses NombreParam to reuse the CODCONEXIONSOLICITA parameter
            // created just before it, so a single bound value is compared against both the
            // requester and destination columns.
            this.dcSel.CommandText = "SELECT CODPORTABILIDADSOLICITUD, CODCONEXIONSOLICITA, CODCONEXIONDESTINO, CODPORTABILIDADMOTIVO, CODEMPLEADO, USUARIO, ESTADO, OBSERVACIONES, FECHACREACION, FECHAMODIFICACION\r\n                                  FROM PORTABILIDADSOLICITUD_TPP\r\n                                  WHERE CODPORTABILIDADSOLICITUD = " + this.Motor.CrearParam(this.dcSel, "CODPORTABILIDADSOLICITUD", codPortabilidadSolicitud) + " AND\r\n                                        (CODCONEXIONSOLICITA = " + this.Motor.CrearParam(this.dcSel, "CODCONEXIONSOLICITA", this.Motor.Certificado.Entidad) + " OR \r\n                                         CODCONEXIONDESTINO = " + this.Motor.NombreParam("CODCONEXIONSOLICITA") + ")";
            this.Motor.CargarDatos(this.dsPortabilidad, this.daDatos, "PORTABILIDADSOLICITUD_TPP");

            // The audit text is a key=value pair carrying the requested code.
            string DescPista = string.Format("CodReporteMasivo={0}", codPortabilidadSolicitud);
            this.Motor.Auditoria.Pista("PP", "PORTABILIDADSOLICITUD_TPP", "S", DescPista);

            // Only the first mapped row is returned. The query filters on the key, so at most one
            // row is expected.
            Entidades.PortabilidadSolicitud_TPP r = ObtenerModelo(this.dsPortabilidad.PORTABILIDADSOLICITUD_TPP).FirstOrDefault();
            return r;
        }

        /// <summary>
        /// Same lookup as the other overload but with no audit entry. The boolean is not read. When
        /// the provider is SqlClient and a transaction is active, no query runs and an empty entity
        /// comes back, not null.
        /// </summary>
        public Entidades.PortabilidadSolicitud_TPP Seleccionar(decimal codPortabilidadSolicitud, bool auditoriaConsulta)
        {
            // Equivalent to: skip the query only when the provider is SqlClient and a transaction
            // is open. Every other provider always queries.
            if (this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                this.dcSel.CommandText = "SELECT CODPORTABILIDADSOLICITUD, CODCONEXIONSOLICITA, CODCONEXIONDESTINO, CODPORTABILIDADMOTIVO, CODEMPLEADO, USUARIO, ESTADO, OBSERVACIONES, FECHACREACION, FECHAMODIFICACION\r\n                                  FROM PORTABILIDADSOLICITUD_TPP\r\n                                  WHERE CODPORTABILIDADSOLICITUD = " + this.Motor.CrearParam(this.dcSel, "CODPORTABILIDADSOLICITUD", codPortabilidadSolicitud) + " AND\r\n                                        (CODCONEXIONSOLICITA = " + this.Motor.CrearParam(this.dcSel, "CODCONEXIONSOLICITA", this.Motor.Certificado.Entidad) + " OR \r\n                                         CODCONEXIONDESTINO = " + this.Motor.NombreParam("CODCONEXIONSOLICITA") + ")";
                this.Motor.CargarDatos(this.dsPortabilidad, this.daDatos, "PORTABILIDADSOLICITUD_TPP");

                Entidades.PortabilidadSolicitud_TPP r = ObtenerModelo(this.dsPortabilidad.PORTABILIDADSOLICITUD_TPP).FirstOrDefault();
                return r;
            }
            else
            {
                return new Entidades.PortabilidadSolicitud_TPP();
            }
        }
        
        /// <summary>
        /// Takes the key from the global sequence, writes it onto the passed model before the
        /// insert, and returns that same instance, so the caller can read the new code from it.
        /// </summary>
        public Entidades.PortabilidadSolicitud_TPP Insertar(Entidades.PortabilidadSolicitud_TPP modelo)
        {
            // Must run before the command text is built, because the key parameter is bound from
            // modelo.CodPortabilidadSolicitud.
            modelo.CodPortabilidadSolicitud = this.Motor.ValorSecuenciaGlobal("PORTABILIDADSOLICITUD_TPP");
            // Blank or whitespace observations are stored as DBNull. Missing dates fall back to
            // DateTime.Now, but only in the bound parameter: the model keeps its null dates, so
            // the returned object and the audit JSON can show null where the row holds the insert
            // time.
            this.dcIns.CommandText = "INSERT INTO PORTABILIDADSOLICITUD_TPP (CODPORTABILIDADSOLICITUD, CODCONEXIONSOLICITA, CODCONEXIONDESTINO, CODPORTABILIDADMOTIVO, CODEMPLEADO, USUARIO, ESTADO, OBSERVACIONES, FECHACREACION, FECHAMODIFICACION) VALUES (" + this.Motor.CrearParam(this.dcIns, "CODPORTABILIDADSOLICITUD", modelo.CodPortabilidadSolicitud) +
                ", " + this.Motor.CrearParam(this.dcIns, "CODCONEXIONSOLICITA", modelo.CodConexionSolicita) +
                ", " + this.Motor.CrearParam(this.dcIns, "CODCONEXIONDESTINO", modelo.CodConexionDestino) +
                ", " + this.Motor.CrearParam(this.dcIns, "CODPORTABILIDADMOTIVO", modelo.CodPortabilidadMotivo) +
                ", " + this.Motor.CrearParam(this.dcIns, "CODEMPLEADO", modelo.CodEmpleado) +
                ", " + this.Motor.CrearParam(this.dcIns, "USUARIO", modelo.Usuario) +
                "," + this.Motor.CrearParam(this.dcIns, "ESTADO", modelo.Estado) +
                "," + this.Motor.CrearParam(this.dcIns, "OBSERVACIONES", string.IsNullOrWhiteSpace(modelo.Observaciones) ? DBNull.Value : (object)modelo.Observaciones) +
                "," + this.Motor.CrearParam(this.dcIns, "FECHACREACION", modelo.FechaCreacion == null ? DateTime.Now : modelo.FechaCreacion) +
                ", " + this.Motor.CrearParam(this.dcIns, "FECHAMODIFICACION", modelo.FechaModificacion == null ? DateTime.Now : modelo.FechaModificacion) +
                ") ";

            this.Motor.EjecutarNoQuery(this.dcIns);

            // The audit JSON is built from a copy holding only the stored columns, so any extra
            // properties on the model stay out of the trail.
            sDescPista = this.Motor.Auditoria.SerializarObjetoJson(new Entidades.PortabilidadSolicitud_TPP
            {
                CodPortabilidadSolicitud = modelo.CodPortabilidadSolicitud,
                CodConexionSolicita = modelo.CodConexionSolicita,
                CodConexionDestino = modelo.CodConexionDestino,
                CodEmpleado = modelo.CodEmpleado,
                CodPortabilidadMotivo = modelo.CodPortabilidadMotivo,
                Estado = modelo.Estado,
                Observaciones = modelo.Observaciones,
                FechaCreacion = modelo.FechaCreacion,
                FechaModificacion = modelo.FechaModificacion,
                Usuario = modelo.Usuario
            });

            this.Motor.Auditoria.Pista("PP", "PORTABILIDADSOLICITUD_TPP", "I", sDescPista);

            return modelo;
        }

        /// <summary>
        /// Rewrites destination, reason, employee, state and observations, and stamps
        /// FECHAMODIFICACION with the current time. Requester, user and creation date are not
        /// changed. No existence check is made, so an unknown code updates zero rows but is still
        /// audited.
        /// </summary>
        public void Actualizar(Entidades.PortabilidadSolicitud_TPP modelo)
        {
            this.dcUpd.CommandText = "UPDATE PORTABILIDADSOLICITUD_TPP SET CODCONEXIONDESTINO = " + this.Motor.CrearParam(this.dcUpd, "CODCONEXIONDESTINO", modelo.CodConexionDestino) +
                ", CODPORTABILIDADMOTIVO = " + this.Motor.CrearParam(this.dcUpd, "CODPORTABILIDADMOTIVO", modelo.CodPortabilidadMotivo) +
                ", CODEMPLEADO = " + this.Motor.CrearParam(this.dcUpd, "CODEMPLEADO", modelo.CodEmpleado) +
                ", ESTADO = " + this.Motor.CrearParam(this.dcUpd, "ESTADO", modelo.Estado) +
                ", OBSERVACIONES = " + this.Motor.CrearParam(this.dcUpd, "OBSERVACIONES", string.IsNullOrWhiteSpace(modelo.Observaciones) ? DBNull.Value : (object)modelo.Observaciones) +
                ", FECHAMODIFICACION = " + this.Motor.CrearParam(this.dcUpd, "FECHAMODIFICACION", DateTime.Now) +
                " WHERE CODPORTABILIDADSOLICITUD = " + this.Motor.CrearParam(this.dcUpd, "CODPORTABILIDADSOLICITUD", modelo.CodPortabilidadSolicitud);

            // The prior state is read before the update runs, so the audit entry can carry both
            // versions. Under SqlClient with an open transaction this returns an empty entity, and
            // its JSON becomes the recorded previous value.
            Entidades.PortabilidadSolicitud_TPP solicitudAnterior = Seleccionar((decimal)modelo.CodPortabilidadSolicitud, true);
            sValorAnterior = this.Motor.Auditoria.SerializarObjetoJson(solicitudAnterior);

            this.Motor.EjecutarNoQuery(this.dcUpd);

            sDescPista = this.Motor.Auditoria.SerializarObjetoJson(modelo);
            this.Motor.Auditoria.Pista("PP", "PORTABILIDADSOLICITUD_TPP", "U", sDescPista, sValorAnterior);
        }
        
        /// <summary>
        /// Builds a dynamic search in which each filled field adds one AND condition, joined to
        /// CONEXIONENTIDAD_TH twice to get the destination and origin names. Rows come back newest
        /// first. With an empty model only the base query runs, returning every request whose two
        /// connections exist in the join table.
        /// </summary>
        public List<Entidades.PortabilidadSolicitud_TPP> Filtro(Entidades.PortabilidadSolicitud_TPP modelo)
        {
            string query,
                   filtro = "";
            // A fresh command, dataset and adapter are created on every call, so parameters from
            // an earlier search never carry over. The fields are overwritten each time.
            dcSelFiltro = this.Motor.CrearCommand(this.cnBD);
            dsFiltro = new PortabilidadDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // WHERE 1 = 1 lets every optional condition below start with AND, whichever of them
            // are present.
            query = @"   SELECT  PS.CODPORTABILIDADSOLICITUD, PS.CODCONEXIONSOLICITA, PS.CODCONEXIONDESTINO, PS.CODPORTABILIDADMOTIVO, 
                                PS.CODEMPLEADO, PS.USUARIO, PS.ESTADO, PS.OBSERVACIONES, PS.FECHACREACION, PS.FECHAMODIFICACION,
                                CD.CONEXIONENTIDAD AS CONEXIONDESTINO, CO.CONEXIONENTIDAD AS CONEXIONORIGEN
                        FROM PORTABILIDADSOLICITUD_TPP PS
                        INNER JOIN CONEXIONENTIDAD_TH CD ON CD.CODCONEXION = PS.CODCONEXIONDESTINO
                        INNER JOIN CONEXIONENTIDAD_TH CO ON CO.CODCONEXION = PS.CODCONEXIONSOLICITA
                        WHERE 1 = 1 ";

            // SolicitudTipo picks the point of view. "R" gives requests sent to this entity,
            // limited to the listed states. "E" gives requests this entity sent. Any other value
            // adds nothing.
            if (!string.IsNullOrWhiteSpace(modelo.SolicitudTipo))
            {
                if (modelo.SolicitudTipo.Equals("R"))
                {
                    filtro += " AND PS.CODCONEXIONDESTINO = " + Motor.CrearParam(dcSelFiltro, "CODCONEXIONDESTINO", this.Motor.Certificado.Entidad);
                    filtro += " AND PS.ESTADO IN ('P', 'T', 'A', 'Z', 'E')";
                }
                else if (modelo.SolicitudTipo.Equals("E"))
                    filtro += " AND PS.CODCONEXIONSOLICITA = " + Motor.CrearParam(dcSelFiltro, "CODCONEXIONSOLICITA", this.Motor.Certificado.Entidad);
            }
            
            // Numeric codes filter only when greater than zero, and the string connection codes
            // and state are ignored when blank or "0". Zero therefore means no filter. Example:
            // CodPortabilidadMotivo 0 and Estado "P" add only PS.ESTADO = the bound "P".
            if (modelo.CodPortabilidadSolicitud > 0)
                filtro += " AND PS.CODPORTABILIDADSOLICITUD = " + Motor.CrearParam(dcSelFiltro, "CODPORTABILIDADSOLICITUD", modelo.CodPortabilidadSolicitud);

            if (!string.IsNullOrWhiteSpace(modelo.CodConexionSolicita) && modelo.CodConexionSolicita != "0")
                filtro += " AND PS.CODCONEXIONSOLICITA = " + Motor.CrearParam(dcSelFiltro, "CODCONEXIONSOLICITA", modelo.CodConexionSolicita);

            if (!string.IsNullOrWhiteSpace(modelo.CodConexionDestino) && modelo.CodConexionDestino != "0")
                filtro += " AND PS.CODCONEXIONDESTINO = " + Motor.CrearParam(dcSelFiltro, "CODCONEXIONDESTINO", modelo.CodConexionDestino);

            if (modelo.CodPortabilidadMotivo > 0)
                filtro += " AND PS.CODPORTABILIDADMOTIVO = " + Motor.CrearParam(dcSelFiltro, "CODPORTABILIDADMOTIVO", modelo.CodPortabilidadMotivo);

            if (modelo.CodEmpleado > 0)
                filtro += " AND PS.CODEMPLEADO = " + Motor.CrearParam(dcSelFiltro, "CODEMPLEADO", modelo.CodEmpleado);

            if (!string.IsNullOrWhiteSpace(modelo.Usuario))
                filtro += " AND PS.USUARIO = " + Motor.CrearParam(dcSelFiltro, "USUARIO", modelo.Usuario);

            if (!string.IsNullOrWhiteSpace(modelo.Estado) && modelo.Estado != "0")
                filtro += " AND PS.ESTADO = " + Motor.CrearParam(dcSelFiltro, "ESTADO", modelo.Estado);

            // Motor.Sql.Concat supplies the provider's concatenation operator, so the bound text
            // is wrapped in % wildcards on the database side. A value "abc" matches any
            // observation containing abc.
            if (!string.IsNullOrWhiteSpace(modelo.Observaciones))
                filtro += " AND PS.OBSERVACIONES LIKE '%'" + this.Motor.Sql.Concat() + Motor.CrearParam(dcSelFiltro, "OBSERVACIONES", modelo.Observaciones) + this.Motor.Sql.Concat() + "'%'";

            // Dates are compared for exact equality, including any time part.
            if (modelo.FechaCreacion != null)
                filtro += " AND PS.FECHACREACION = " + Motor.CrearParam(dcSelFiltro, "FECHACREACION", modelo.FechaCreacion.Value);

            if (modelo.FechaModificacion != null)
                filtro += " AND PS.FECHAMODIFICACION = " + Motor.CrearParam(dcSelFiltro, "FECHAMODIFICACION", modelo.FechaModificacion.Value);

            // The sort uses FECHACREACION without an alias. The finished text is base query, then
            // filters, then ORDER BY.
            dcSelFiltro.CommandText = query + filtro + " ORDER BY FECHACREACION DESC";
            Motor.CargarDatos(dsFiltro, daFiltro, "PORTABILIDADSOLICITUD_TPP", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();

            // The rows are mapped from dsFiltro after the command and dataset are disposed, and
            // the result is returned as a new list.
            List<Entidades.PortabilidadSolicitud_TPP> rta = ObtenerModelo(dsFiltro.PORTABILIDADSOLICITUD_TPP);
            return rta;
        }

        /// <summary>
        /// Produces the same SQL as Filtro but with values written in as literals via
        /// Motor.Sql.Cadena and Motor.Sql.Fecha, and nothing is executed. Any condition changed in
        /// Filtro needs the same change here for the two to keep matching.
        /// </summary>
        public string FiltroSql(Entidades.PortabilidadSolicitud_TPP modelo)
        {
            string query, filtro = "";

            query = @"   SELECT  PS.CODPORTABILIDADSOLICITUD, PS.CODCONEXIONSOLICITA, PS.CODCONEXIONDESTINO, PS.CODPORTABILIDADMOTIVO, 
                                PS.CODEMPLEADO, PS.USUARIO, PS.ESTADO, PS.OBSERVACIONES, PS.FECHACREACION, PS.FECHAMODIFICACION,
                                CD.CONEXIONENTIDAD AS CONEXIONDESTINO, CO.CONEXIONENTIDAD AS CONEXIONORIGEN
                        FROM PORTABILIDADSOLICITUD_TPP PS
                        INNER JOIN CONEXIONENTIDAD_TH CD ON CD.CODCONEXION = PS.CODCONEXIONDESTINO
                        INNER JOIN CONEXIONENTIDAD_TH CO ON CO.CODCONEXION = PS.CODCONEXIONSOLICITA
                        WHERE 1 = 1 ";

            if (!string.IsNullOrWhiteSpace(modelo.SolicitudTipo))
            {
                if (modelo.SolicitudTipo.Equals("R"))
                {
                    filtro += " AND PS.CODCONEXIONDESTINO = " + Motor.Sql.Cadena(this.Motor.Certificado.Entidad);
                    filtro += " AND PS.ESTADO IN ('P', 'T', 'A', 'Z', 'E')";
                }
                else if (modelo.SolicitudTipo.Equals("E"))
                    filtro += " AND PS.CODCONEXIONSOLICITA = " + Motor.Sql.Cadena(this.Motor.Certificado.Entidad);
            }

            // Numeric codes go in through ToString, while strings and dates go through the
            // Motor.Sql formatters, which produce the provider's literal syntax.
            if (modelo.CodPortabilidadSolicitud > 0)
                filtro += " AND PS.CODPORTABILIDADSOLICITUD = " + modelo.CodPortabilidadSolicitud.ToString();

            if (!string.IsNullOrWhiteSpace(modelo.CodConexionSolicita) && modelo.CodConexionSolicita != "0")
                filtro += " AND PS.CODCONEXIONSOLICITA = " + Motor.Sql.Cadena(modelo.CodConexionSolicita);

            if (!string.IsNullOrWhiteSpace(modelo.CodConexionDestino) && modelo.CodConexionDestino != "0")
                filtro += " AND PS.CODCONEXIONDESTINO = " + Motor.Sql.Cadena(modelo.CodConexionDestino);

            if (modelo.CodPortabilidadMotivo > 0)
                filtro += " AND PS.CODPORTABILIDADMOTIVO = " + modelo.CodPortabilidadMotivo.ToString();

            if (modelo.CodEmpleado > 0)
                filtro += " AND PS.CODEMPLEADO = " + modelo.CodEmpleado.ToString();

            if (!string.IsNullOrWhiteSpace(modelo.Usuario))
                filtro += " AND PS.USUARIO = " + Motor.Sql.Cadena(modelo.Usuario);

            if (!string.IsNullOrWhiteSpace(modelo.Estado) && modelo.Estado != "0")
                filtro += " AND PS.ESTADO = " + Motor.Sql.Cadena(modelo.Estado);

            if (!string.IsNullOrWhiteSpace(modelo.Observaciones))
                filtro += " AND PS.OBSERVACIONES LIKE '%'" + this.Motor.Sql.Concat() + Motor.Sql.Cadena(modelo.Observaciones) + this.Motor.Sql.Concat() + "'%'";

            if (modelo.FechaCreacion != null)
                filtro += " AND PS.FECHACREACION = " + Motor.Sql.Fecha(modelo.FechaCreacion.Value);

            if (modelo.FechaModificacion != null)
                filtro += " AND PS.FECHAMODIFICACION = " + Motor.Sql.Fecha(modelo.FechaModificacion.Value);

            return query + filtro + " ORDER BY FECHACREACION DESC";
        }

        /// <summary>
        /// Maps every row of the table in order. An empty table gives an empty list, never null.
        /// </summary>
        List<Entidades.PortabilidadSolicitud_TPP> ObtenerModelo(PortabilidadDs.PORTABILIDADSOLICITUD_TPPDataTable Datos)
        {
            var Lista = from a in Datos select ObtenerModelo(a);
            return Lista.ToList();
        }
        
        /// <summary>
        /// Returns null for a null row, which lets the single-row lookups turn a missing row into
        /// null.
        /// </summary>
        Entidades.PortabilidadSolicitud_TPP ObtenerModelo(PortabilidadDs.PORTABILIDADSOLICITUD_TPPRow Datos)
        {
            Entidades.PortabilidadSolicitud_TPP portabilidadSolicitud = null;

            if (Datos != null)
            {
                // Nullable columns are checked with the Is...Null methods first, because reading a
                // DBNull through a typed row property throws. The joined names CONEXIONDESTINO and
                // CONEXIONORIGEN are only selected by Filtro. ConexionSolicita is filled from the
                // CONEXIONORIGEN alias.
                portabilidadSolicitud = new Entidades.PortabilidadSolicitud_TPP
                {
                    CodPortabilidadSolicitud = Convert.ToInt64(Datos.CODPORTABILIDADSOLICITUD),
                    CodConexionSolicita = Datos.CODCONEXIONSOLICITA,
                    CodConexionDestino = Datos.CODCONEXIONDESTINO,
                    ConexionDestino = Datos.IsConexionDestinoNull() ? null : Datos.ConexionDestino,
                    ConexionSolicita = Datos.IsConexionOrigenNull() ? null : Datos.ConexionOrigen,
                    CodPortabilidadMotivo = Convert.ToInt64(Datos.CODPORTABILIDADMOTIVO),
                    CodEmpleado = Convert.ToInt64(Datos.CODEMPLEADO),
                    Usuario = Datos.USUARIO,
                    Estado = Datos.ESTADO,
                    Observaciones = Datos.IsOBSERVACIONESNull() ? null : Datos.OBSERVACIONES,
                    FechaCreacion = Datos.FECHACREACION,
                    FechaModificacion = Datos.FECHAMODIFICACION
                };
            }
            return portabilidadSolicitud;
        }
        
        /// <summary>
        /// Records one table chosen for a request. The key is the request code plus the table name,
        /// and no sequence is used. A null creation date is replaced with the current time in the
        /// bound parameter only, not on the model.
        /// </summary>
        public Entidades.PortabilidadSolicitudTabla_TPP InsertarSolicitudTabla(Entidades.PortabilidadSolicitudTabla_TPP modelo)
        {
            this.dcInsSolicitudTabla.CommandText = "INSERT INTO PORTABILIDADSOLICITUDTABLA_TPP (CODPORTABILIDADSOLICITUD, TABLA, FECHACREACION) VALUES (" + this.Motor.CrearParam(this.dcInsSolicitudTabla, "CODPORTABILIDADSOLICITUD", modelo.CodPortabilidadSolicitud) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudTabla, "TABLA", modelo.Tabla) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudTabla, "FECHACREACION", modelo.FechaCreacion == null ? DateTime.Now : modelo.FechaCreacion) +
                ") ";

            this.Motor.EjecutarNoQuery(this.dcInsSolicitudTabla);
            sDescPista = this.Motor.Auditoria.SerializarObjetoJson(modelo);
            this.Motor.Auditoria.Pista("PP", "PORTABILIDADSOLICITUDTABLA_TPP", "I", sDescPista);

            return modelo;
        }

        /// <summary>
        /// Removes every table row of the request at once. The permission check runs first, so a
        /// caller without delete rights on the table stops before any SQL runs. The method returns
        /// true whenever it finishes, including when no rows matched.
        /// </summary>
        public bool EliminarSolicitudTablas(long CodPortabilidadSolicitud)
        {
            this.Motor.Seguridad.Permiso("PORTABILIDADSOLICITUDTABLA_TPP", "D");

            // The placeholder is created without a value and then filled by ValorParam, which
            // binds the code after the text is set.
            this.dcEliminarSolicitudTabla.CommandText = "DELETE PORTABILIDADSOLICITUDTABLA_TPP WHERE CODPORTABILIDADSOLICITUD = " + this.Motor.CrearParam(this.dcEliminarSolicitudTabla, "CODPORTABILIDADSOLICITUD");
            this.Motor.ValorParam(this.dcEliminarSolicitudTabla, "CODPORTABILIDADSOLICITUD", CodPortabilidadSolicitud);
            this.Motor.EjecutarNoQuery(this.dcEliminarSolicitudTabla);

            // The audit entry carries only the request code, because the deleted rows are not read
            // beforehand.
            sDescPista = this.Motor.Auditoria.SerializarObjetoJson(new Entidades.PortabilidadSolicitudTabla_TPP
            {
                CodPortabilidadSolicitud = CodPortabilidadSolicitud
            });
            this.Motor.Auditoria.Pista("PP", "PORTABILIDADSOLICITUDTABLA_TPP", "D", sDescPista);

            return true;
        }



        /// <summary>
        /// Copies the current state of a request into the history table under a new code from its
        /// own sequence. The code is written back onto the passed model, which is returned. The
        /// request code itself must already be set on the model.
        /// </summary>
        public Entidades.PortabilidadSolicitud_TPP InsertarSolicitudEvolucion(Entidades.PortabilidadSolicitud_TPP modelo)
        {
            // Uses a sequence separate from the request's, so history codes and request codes are
            // numbered independently.
            modelo.CodPortabilidadSolicitudEvol = this.Motor.ValorSecuenciaGlobal("PORTABILIDADSOLICITUDEVOL_TPP");
            this.dcInsSolicitudEvolucion.CommandText = "INSERT INTO PORTABILIDADSOLICITUDEVOL_TPP (CODPORTABILIDADSOLICITUDEVOL, CODPORTABILIDADSOLICITUD, CODCONEXIONSOLICITA, CODCONEXIONDESTINO, CODPORTABILIDADMOTIVO, CODEMPLEADO, USUARIO, ESTADO, OBSERVACIONES, FECHACREACION, FECHAMODIFICACION) VALUES (" + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "CODPORTABILIDADSOLICITUDEVOL", modelo.CodPortabilidadSolicitudEvol) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "CODPORTABILIDADSOLICITUD", modelo.CodPortabilidadSolicitud) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "CODCONEXIONSOLICITA", modelo.CodConexionSolicita) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "CODCONEXIONDESTINO", modelo.CodConexionDestino) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "CODPORTABILIDADMOTIVO", modelo.CodPortabilidadMotivo) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "CODEMPLEADO", modelo.CodEmpleado) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "USUARIO", modelo.Usuario) +
                "," + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "ESTADO", modelo.Estado) +
                "," + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "OBSERVACIONES", string.IsNullOrWhiteSpace(modelo.Observaciones) ? DBNull.Value : (object)modelo.Observaciones) +
                "," + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "FECHACREACION", modelo.FechaCreacion == null ? DateTime.Now : modelo.FechaCreacion) +
                ", " + this.Motor.CrearParam(this.dcInsSolicitudEvolucion, "FECHAMODIFICACION", modelo.FechaModificacion == null ? DateTime.Now : modelo.FechaModificacion) +
                ") ";

            this.Motor.EjecutarNoQuery(this.dcInsSolicitudEvolucion);

            // The audit object is a history entity rather than the request type, so the JSON has
            // the shape of the history row.
            sDescPista = this.Motor.Auditoria.SerializarObjetoJson(new Entidades.PortabilidadSolicitudEvol_TPP
            {
                CodPortabilidadSolicitudEvol = modelo.CodPortabilidadSolicitudEvol,
                CodPortabilidadSolicitud = modelo.CodPortabilidadSolicitud,
                CodConexionSolicita = modelo.CodConexionSolicita,
                CodConexionDestino = modelo.CodConexionDestino,
                CodEmpleado = modelo.CodEmpleado,
                CodPortabilidadMotivo = modelo.CodPortabilidadMotivo,
                Estado = modelo.Estado,
                Observaciones = modelo.Observaciones,
                FechaCreacion = modelo.FechaCreacion,
                FechaModificacion = modelo.FechaModificacion,
                Usuario = modelo.Usuario
            });

            this.Motor.Auditoria.Pista("PP", "PORTABILIDADSOLICITUDEVOL_TPP", "I", sDescPista);

            return modelo;
        }

        /// <summary>
        /// Lists the active connections except the caller's own entity, sorted by name, for
        /// choosing a destination.
        /// </summary>
        public List<Entidades.ConexionEntidad_TH> FiltroConexionEntidad()
        {
            string query = string.Empty;
            dcSelFiltroConexion = Motor.CrearCommand(cnBD);
            dsFiltro = new PortabilidadDs();
            daFiltroConexion = Motor.CrearDataAdapter(dcSelFiltroConexion);

            query = @"   SELECT CODCONEXION, CONEXIONENTIDAD, ACTIVO
                        FROM CONEXIONENTIDAD_TH 
                        WHERE ACTIVO = 'S' AND
                              CODCONEXION <> " + this.Motor.CrearParam(dcSelFiltroConexion, "CODCONEXION", this.Motor.Certificado.Entidad) + @"
                        ORDER BY CONEXIONENTIDAD";

            dcSelFiltroConexion.CommandText = query;
            Motor.CargarDatos(dsFiltro, daFiltroConexion, "CONEXIONENTIDAD_TH", true);
            dcSelFiltroConexion.Dispose();
            dsFiltro.Dispose();

            // The code, name and active flag are copied as they come from the row, with no numeric
            // conversion.
            List<Entidades.ConexionEntidad_TH> rta = (from x in dsFiltro.CONEXIONENTIDAD_TH
                                                   select new Entidades.ConexionEntidad_TH
                                                   {
                                                       CodConexion = x.CODCONEXION,
                                                       ConexionEntidad = x.CONEXIONENTIDAD,
                                                       Activo = x.ACTIVO
                                                   }).ToList();
            return rta;
        }

        /// <summary>
        /// Returns only the reasons marked active ('S'), sorted by name.
        /// </summary>
        public List<Entidades.PortabilidadMotivo_TPP> FiltroMotivo()
        {
            string query = string.Empty;
            dcSelFiltroMotivo = this.Motor.CrearCommand(cnBD);
            dsFiltro = new PortabilidadDs();
            daFiltroMotivo = Motor.CrearDataAdapter(dcSelFiltroMotivo);

            query = @"   SELECT CODPORTABILIDADMOTIVO, PORTABILIDADMOTIVO, ACTIVO
                        FROM PORTABILIDADMOTIVO_TPP 
                        WHERE ACTIVO = 'S'
                        ORDER BY PORTABILIDADMOTIVO";

            dcSelFiltroMotivo.CommandText = query;
            Motor.CargarDatos(dsFiltro, daFiltroMotivo, "PORTABILIDADMOTIVO_TPP", true);
            dcSelFiltroMotivo.Dispose();
            dsFiltro.Dispose();

            List<Entidades.PortabilidadMotivo_TPP> rta = (from x in dsFiltro.PORTABILIDADMOTIVO_TPP
                                                   select new Entidades.PortabilidadMotivo_TPP
                                                   {
                                                       CodPortabilidadMotivo = Convert.ToInt64(x.CODPORTABILIDADMOTIVO),
                                                       PortabilidadMotivo = x.PORTABILIDADMOTIVO,
                                                       Activo = x.ACTIVO
                                                   }).ToList();
            return rta;
        }

        /// <summary>
        /// Returns the active tables sorted by description. Tables whose ESOBLIGATORIA is "S" come
        /// back preselected through EsSeleccionada, and all others come back unselected.
        /// </summary>
        public List<Entidades.PortabilidadTabla_TPP> FiltroTabla()
        {
            string query = string.Empty;
            dcSelFiltroTabla = this.Motor.CrearCommand(cnBD);
            dsFiltro = new PortabilidadDs();
            daFiltroTabla = Motor.CrearDataAdapter(dcSelFiltroTabla);

            query = @"   SELECT TABLA, CODMODULO, DESCRIPCION, ACTIVO, ESOBLIGATORIA
                        FROM PORTABILIDADTABLA_TPP 
                        WHERE ACTIVO = 'S' 
                        ORDER BY DESCRIPCION";

            dcSelFiltroTabla.CommandText = query;
            Motor.CargarDatos(dsFiltro, daFiltroTabla, "PORTABILIDADTABLA_TPP", true);
            dcSelFiltroTabla.Dispose();
            dsFiltro.Dispose();

            List<Entidades.PortabilidadTabla_TPP> rta = (from x in dsFiltro.PORTABILIDADTABLA_TPP
                                                         select new Entidades.PortabilidadTabla_TPP
                                                         {
                                                             Tabla = x.TABLA,
                                                             CodModulo = x.CODMODULO,
                                                             Descripcion = x.DESCRIPCION,
                                                             Activo = x.ACTIVO,
                                                             EsObligatoria = x.ESOBLIGATORIA,
                                                             EsSeleccionada = x.ESOBLIGATORIA.Equals("S") ? true : false
                                                         }).ToList();
            return rta;
        }
                
        /// <summary>
        /// Returns the tables recorded for one request, sorted by table name. An unknown code gives
        /// an empty list.
        /// </summary>
        public List<Entidades.PortabilidadSolicitudTabla_TPP> FiltroSolicitudTabla(long CodPortabilidadSolicitud)
        {
            string query = string.Empty;
            dcSelFiltroSolicitudTabla = this.Motor.CrearCommand(cnBD);
            dsFiltro = new PortabilidadDs();
            daFiltrosolicitudTabla = Motor.CrearDataAdapter(dcSelFiltroSolicitudTabla);

            query = @"   SELECT CODPORTABILIDADSOLICITUD, TABLA, FECHACREACION
                        FROM PORTABILIDADSOLICITUDTABLA_TPP 
                        WHERE CODPORTABILIDADSOLICITUD = " + this.Motor.CrearParam(this.dcSelFiltroSolicitudTabla, "CODPORTABILIDADSOLICITUD", CodPortabilidadSolicitud) +
                        @"
                        ORDER BY TABLA";

            dcSelFiltroSolicitudTabla.CommandText = query;
            Motor.CargarDatos(dsFiltro, daFiltrosolicitudTabla, "PORTABILIDADSOLICITUDTABLA_TPP", true);
            dcSelFiltroSolicitudTabla.Dispose();
            dsFiltro.Dispose();

            List<Entidades.PortabilidadSolicitudTabla_TPP> rta = (from x in dsFiltro.PORTABILIDADSOLICITUDTABLA_TPP
                                                                  select new Entidades.PortabilidadSolicitudTabla_TPP
                                                                  {
                                                                      CodPortabilidadSolicitud = Convert.ToInt64(x.CODPORTABILIDADSOLICITUD),
                                                                      Tabla = x.TABLA,
                                                                      FechaCreacion = x.FECHACREACION
                                                                  }).ToList();
            return rta;
        }










        #region Proceso Masivo

        /// <summary>
        /// Finds the execution detail of one table within a request. The table name is matched
        /// ignoring case, and null is returned when there is no row.
        /// </summary>
        public Modelo.PortabilidadEjecucionDet_MPP Seleccionar(decimal CodPortabilidadSolicitud, string Tabla)
        {
            return BDPortabilidad.PortabilidadEjecucionDet_MPP.Where(x => x.CODPORTABILIDADSOLICITUD == CodPortabilidadSolicitud && string.Compare(x.TABLA, Tabla, true) == 0).FirstOrDefault();
        }

        /// <summary>
        /// Adds the row and saves it at once through the lazily created context, then returns the
        /// same instance.
        /// </summary>
        public Modelo.PortabilidadEjecucionDet_MPP Insertar(Modelo.PortabilidadEjecucionDet_MPP modelo)
        {
            this.BDPortabilidad.PortabilidadEjecucionDet_MPP.Add(modelo);
            this.BDPortabilidad.SaveChanges();

            return modelo;
        }
        
        /// <summary>
        /// Looks up the stored row by request and table, matching the table name ignoring case.
        /// Only ESTADO and ESTADOMENSAJE are copied over, FECHAMODIFICACION is set to now, and
        /// everything is saved. The tracked row is returned, not the argument.
        /// </summary>
        public Modelo.PortabilidadEjecucionDet_MPP Actualizar(Modelo.PortabilidadEjecucionDet_MPP modelo)
        {
            var registroPortabilidadEjecucionDet = this.BDPortabilidad.PortabilidadEjecucionDet_MPP.Where(m => m.CODPORTABILIDADSOLICITUD == modelo.CODPORTABILIDADSOLICITUD && string.Compare(m.TABLA, modelo.TABLA, true) == 0).FirstOrDefault();
            registroPortabilidadEjecucionDet.ESTADO = modelo.ESTADO;
            registroPortabilidadEjecucionDet.ESTADOMENSAJE = modelo.ESTADOMENSAJE;
            registroPortabilidadEjecucionDet.FECHAMODIFICACION = DateTime.Now;
            this.BDPortabilidad.SaveChanges();

            return registroPortabilidadEjecucionDet;
        }

        /// <summary>
        /// All execution details of a request, in whatever order the context returns them.
        /// </summary>
        public List<Modelo.PortabilidadEjecucionDet_MPP> Filtro(decimal CodPortabilidadSolicitud)
        {
            return this.BDPortabilidad.PortabilidadEjecucionDet_MPP.Where(x => x.CODPORTABILIDADSOLICITUD == CodPortabilidadSolicitud).ToList();
        }

        /// <summary>
        /// Uses its own context inside a using block, so it is disposed right after the query,
        /// separate from BDPortabilidad. The employee's links come back with the most recent
        /// FECHAINGRESOEMPRESA first.
        /// </summary>
        public List<Modelo.Vinculacion_MPP> ObtenerVinculaciones(decimal CodEmpleado)
        {
            using (var contextoPP = new Contexto.PPContexto(this.Motor))
            {
                return contextoPP.Vinculacion_MPP.Where(m => m.CODEMPLEADO == CodEmpleado).OrderByDescending(m => m.FECHAINGRESOEMPRESA).ToList();
            }
        }






        #endregion




        /// <summary>
        /// Backing field for BDPortabilidad. It stays null until the first access.
        /// </summary>
        private Contexto.BDContextoPortabilidad _BDPortabilidad { get; set; }

        /// <summary>
        /// The context is created on first use from the same Motor and then reused by every later
        /// call on this instance.
        /// </summary>
        private Contexto.BDContextoPortabilidad BDPortabilidad
        {
            get { if (_BDPortabilidad == null) _BDPortabilidad = new Contexto.BDContextoPortabilidad(base.Motor); return _BDPortabilidad; }
        }


        /// <summary>
        /// Managed objects are disposed only when disposing is true. The references are nulled in
        /// both cases, and base.Dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dsPortabilidad.Dispose();
                this.cnBD.Dispose();
                this.dcIns.Dispose();
                this.dcInsSolicitudTabla.Dispose();
                this.dcInsSolicitudEvolucion.Dispose();
                this.dcUpd.Dispose();
                this.dcSel.Dispose();
                this.dcSelFiltroConexion.Dispose();
                this.dcSelFiltroMotivo.Dispose();
                this.dcSelFiltroTabla.Dispose();
                this.dcSelFiltroSolicitudTabla.Dispose();
                this.dcSelFiltro.Dispose();
                this.dcEliminarSolicitudTabla.Dispose();
            }
            dsPortabilidad = null;
            cnBD = null;
            dcIns = null;
            dcInsSolicitudTabla = null;
            dcInsSolicitudEvolucion = null;
            dcUpd = null;
            dcSel = null;
            dcSelFiltroConexion = null;
            dcSelFiltroMotivo = null;
            dcSelFiltroTabla = null;
            dcSelFiltro = null;
            dcEliminarSolicitudTabla = null;
            base.Dispose(disposing);
        }
    }
}
