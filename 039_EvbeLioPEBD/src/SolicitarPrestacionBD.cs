using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Acceso a datos de la entidad SolicitarPrestacion
    /// </summary>
    public class SolicitarPrestacionBD : BaseBD
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SolicitarPrestacionBD(Motor motor) : base(motor)
        {
            dsSolicitarPrestacion = new SolicitarPrestacionDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // The adapter is bound to dcSel, so every CargarDatos call runs whatever dcSel holds
            // at that moment. Each loader therefore clears dcSel's parameters and rewrites its
            // text before loading. All commands share the single connection cnBD.
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcInsEvolucion = Motor.CrearCommand(cnBD);
            dcDelAnexo = Motor.CrearCommand(cnBD);
            dcInsAnexo = Motor.CrearCommand(cnBD);
        }

        #region Metodos

        /// <summary>
        /// Carga los datos de una prestación
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación</param>
        /// <param name="aplicaAuditoria">Indica si se registra la consulta en la auditoría</param>
        public void Seleccionar(decimal codPrestacionEconomica, Boolean aplicaAuditoria = false)
        {
            // The permission check runs before any query. Auditing is optional and serializes the
            // table just loaded.
            Motor.Seguridad.Permiso("SolicitarPrestacion", "S");
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT " +
                "codprestacioneconomica, numerosolicitud, fechasolicitud, numeronurf, fechanurf, " +
                "codtipoprestacion, codclasificacion, codempleado, codtiposolicitante, codsolicitante, " +
                "solicitante, usuarioasignado, observaciones, codtipofuncionario, codmotivosolicitud, " +
                "montosolicitado, edad, fechastatus, codtipotercero, codlugarnotificacion, " +
                "direccion, telefono, movil, email, codciudad, codpostal, " +
                "obsdatosnotificacion, lugarnotificacionotro" +
                " FROM " +
                "PrestacionEconomica_TPE" +
                " WHERE " +
                "codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);

            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "PrestacionEconomica_TPE");

            if (aplicaAuditoria)
            {
                // This serializes the whole DataSource table as it stands after the load.
                var pistaActual = Motor.Auditoria.SerializarJson(DataSource);
                Motor.Auditoria.Pista("PE", "SolicitarPrestacion", "S", pistaActual);
            }

        }

        /// <summary>
        /// Carga la informacion de la prestacion sin validar permisos
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación</param>
        public void SeleccionarSimple(decimal codPrestacionEconomica)
        {
            // Unlike Seleccionar, this version checks no permission and writes no audit entry. Its
            // column list must match Seleccionar's, because both fill the same table behind
            // DataSource.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT " +
                "codprestacioneconomica, numerosolicitud, fechasolicitud, numeronurf, fechanurf, " +
                "codtipoprestacion, codclasificacion, codempleado, codtiposolicitante, codsolicitante, " +
                "solicitante, usuarioasignado, observaciones, codtipofuncionario, codmotivosolicitud, " +
                "montosolicitado, edad, fechastatus, codtipotercero, codlugarnotificacion, " +
                "direccion, telefono, movil, email, codciudad, codpostal, " +
                "obsdatosnotificacion, lugarnotificacionotro" +
                " FROM " +
                "PrestacionEconomica_TPE" +
                " WHERE " +
                "codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);

            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "PrestacionEconomica_TPE");
        }

        /// <summary>
        /// Arma el filtro de las prestaciones
        /// </summary>
        /// <param name="fechaSolicitud">Fecha de la solicitud de la prestación</param>
        /// <param name="numeroSolicitud">Número de la solicitud de la prestación</param>
        /// <param name="fechaNURF">Fecha del NURF de la prestación</param>
        /// <param name="numeroNURF">Número del NURF de la prestación</param>
        /// <param name="codTipoPrestacionPadre">Código del tipo de la prestación Padre</param>
        /// <param name="codTipoPrestacion">Código del tipo de la prestación</param>
        /// <param name="codClasificacion">Código de la clasificación de la prestación</param>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="usuario">Usuario que realizo la consulta</param>
        /// <param name="codEstadoPrestacion">Código del estado de la prestacion</param>        
        public IDbCommand CargarFiltro(object fechaSolicitud, object numeroSolicitud,
            object fechaNURF, object numeroNURF, decimal codTipoPrestacionPadre, object codTipoPrestacion,
            object codClasificacion, object codEmpleado, object codEstadoPrestacion, string usuario)
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            {
                // Users who are not superusers see only requests assigned to them. Every criterion
                // is emitted as an " AND ..." fragment, so the text is meant to follow an existing
                // condition.
                if (!Motor.Seguridad.EsSuperUsuario())
                    dcFiltro.CommandText += " AND USUARIOASIGNADO = " + Motor.CrearParam(dcFiltro, "usuario", usuario);

                // Only DBNull.Value skips a criterion. Any other value, including a C# null, adds
                // the condition.
                if (fechaSolicitud != DBNull.Value)
                {
                    // The parameter is declared with DbType.DateTime before its value is set, so
                    // its type does not depend on the boxed argument. Equality on a date-time
                    // column matches only exactly the same instant.
                    dcFiltro.CommandText += " AND FECHASOLICITUD = " + Motor.CrearParam(dcFiltro, "FechaSolicitud", DbType.DateTime);
                    Motor.ValorParam(dcFiltro, "FechaSolicitud", fechaSolicitud);
                }

                if (numeroSolicitud != DBNull.Value)
                    dcFiltro.CommandText += " AND NUMEROSOLICITUD = " + Motor.CrearParam(dcFiltro, "NumeroSolicitud", numeroSolicitud);

                if (fechaNURF != DBNull.Value)
                {
                    dcFiltro.CommandText += " AND FECHANURF = " + Motor.CrearParam(dcFiltro, "FechaNURF", DbType.DateTime);
                    Motor.ValorParam(dcFiltro, "FechaNURF", fechaNURF);
                }

                if (numeroNURF != DBNull.Value)
                    dcFiltro.CommandText += " AND NUMERONURF = " + Motor.CrearParam(dcFiltro, "NumeroNURF", numeroNURF);

                if (codTipoPrestacion != DBNull.Value)
                    dcFiltro.CommandText += " AND CODTIPOPRESTACION = " + Motor.CrearParam(dcFiltro, "CodTipoPrestacion", codTipoPrestacion);

                if (codClasificacion != DBNull.Value)
                    dcFiltro.CommandText += " AND CODCLASIFICACION = " + Motor.CrearParam(dcFiltro, "CodClasificacion", codClasificacion);

                if (codEmpleado != DBNull.Value)
                    dcFiltro.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcFiltro, "CodEmpleado", codEmpleado);

                if (codEstadoPrestacion != DBNull.Value)
                    dcFiltro.CommandText += " AND CODESTADOPRESTACION = " + Motor.CrearParam(dcFiltro, "codEstadoPrestacion", codEstadoPrestacion);

                // The parent type is a decimal and cannot be DBNull, so zero or a negative value
                // means "no filter" here.
                if (codTipoPrestacionPadre > 0)
                    dcFiltro.CommandText += " AND CODTIPOPRESTACIONPADRE = " + Motor.CrearParam(dcFiltro, "codTipoPrestacionPadre", codTipoPrestacionPadre);

                return dcFiltro;
            }
        }

        /// <summary>
        /// Carga las prestaciones aplicando un filtro
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="fechaSolicitud">Fecha de la solicitud de la prestación</param>
        /// <param name="numeroSolicitud">Número de la solicitud de la prestación</param>
        /// <param name="fechaNURF">Fecha del NURF de la prestación</param>
        /// <param name="numeroNURF">Número del NURF de la prestación</param>
        /// <param name="codTipoPrestacionPadre">Código del tipo de la prestación Padre</param>
        /// <param name="codTipoPrestacion">Código del tipo de la prestación</param>
        /// <param name="codClasificacion">Código de la clasificación de la prestación</param>
        public DataTable CargarFiltroEL(decimal codEmpleado, object fechaSolicitud, object numeroSolicitud,
            object fechaNURF, object numeroNURF, object codTipoPrestacionPadre, object codTipoPrestacion,
            object codClasificacion, object codEstadoPrestacion)
        {
            dcSel.Parameters.Clear();
            // The employee condition is always applied. The optional criteria below follow the
            // same DBNull.Value rule as CargarFiltro.
            dcSel.CommandText = "SELECT pe.codprestacioneconomica, pe.tipoprestacionpadre, pe.tipoprestacion, pe.fechasolicitud, pe.estadoprestacion "
                + "FROM PrestacionEconomica_VPE pe "
                + "WHERE pe.codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado);

            if (fechaSolicitud != DBNull.Value)
            {
                // Declared as DateTime first and valued afterwards, as in CargarFiltro.
                dcSel.CommandText += " AND pe.fechasolicitud = " + Motor.CrearParam(dcSel, "FechaSolicitud", DbType.DateTime);
                Motor.ValorParam(dcSel, "FechaSolicitud", fechaSolicitud);
            }

            if (numeroSolicitud != DBNull.Value)
                dcSel.CommandText += " AND pe.numerosolicitud = " + Motor.CrearParam(dcSel, "NumeroSolicitud", numeroSolicitud);

            if (fechaNURF != DBNull.Value)
            {
                dcSel.CommandText += " AND pe.fechanurf = " + Motor.CrearParam(dcSel, "FechaNURF", DbType.DateTime);
                Motor.ValorParam(dcSel, "FechaNURF", fechaNURF);
            }

            if (numeroNURF != DBNull.Value)
                dcSel.CommandText += " AND pe.numeronurf = " + Motor.CrearParam(dcSel, "NumeroNURF", numeroNURF);

            if (codTipoPrestacionPadre != DBNull.Value)
                dcSel.CommandText += " AND pe.codtipoprestacionpadre = " + Motor.CrearParam(dcSel, "CodTipoPrestacionPadre", codTipoPrestacionPadre);

            if (codTipoPrestacion != DBNull.Value)
                dcSel.CommandText += " AND pe.codtipoprestacion = " + Motor.CrearParam(dcSel, "CodTipoPrestacion", codTipoPrestacion);

            if (codClasificacion != DBNull.Value)
                dcSel.CommandText += " AND pe.codclasificacion = " + Motor.CrearParam(dcSel, "CodClasificacion", codClasificacion);

            if (codEstadoPrestacion != DBNull.Value)
                dcSel.CommandText += " AND pe.codestadoprestacion = " + Motor.CrearParam(dcSel, "codEstadoPrestacion", codEstadoPrestacion);

            // Newest requests first.
            dcSel.CommandText += " ORDER BY pe.fechasolicitud DESC";

            // The result lives in the dataset table "SolicitarPrestacionELFiltro". The returned
            // table is that same object, so it is reloaded by the next call.
            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "SolicitarPrestacionELFiltro");
            return dsSolicitarPrestacion.Tables["SolicitarPrestacionELFiltro"];
        }

        /// <summary>
        /// Inserta una nueva solicitud de prestacion
        /// </summary>
        /// <param name="codPrestacionEconomica"> Código de la prestación</param>
        /// <param name="fechaSolicitud">Fecha de la solicitud de la prestación</param>
        /// <param name="numeroNURF">Número del NURF de la prestación</param>
        /// <param name="fechaNURF">Fecha del NURF de la prestación</param>
        /// <param name="codTipoPrestacion">Código del tipo de la prestación</param>
        /// <param name="codClasificacion">Código de la clasificación de la prestación</param>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="codTipoSolicitante">Código del tipo de solicitante</param>
        /// <param name="codSolicitante">Código del solicitante</param>
        /// <param name="solicitante">Nombre del solicitante</param>
        /// <param name="usuarioAsignado">Usuario asignado al solicitante</param>
        /// <param name="observaciones">Observaciones de la solicitud de la prestación</param>
        /// <param name="codTipoFuncionario">Código del tipo de funcionario de la prestación</param>
        /// <param name="codMotivoSolicitud">Código del motivo de solicitud</param>
        /// <param name="montoSolicitado">Monto de la solicitud</param>
        /// <param name="anexos">Lista con anexos de la solicitud</param>
        /// <param name="codTipoTercero">Código del tipo de tercero de la prestación</param>
        /// <param name="codLugarNotificacion">Código del lugar de notificación</param>
        /// <param name="direccion">Dirección donde se realiza la notificación</param>
        /// <param name="telefono">Teléfono del lugar de la notificación</param>
        /// <param name="movil">Número de teléfono movil</param>
        /// <param name="email">Correo electrónico de la notificación</param>
        /// <param name="codCiudad">Código de la ciudad</param>
        /// <param name="codPostal">Código postal</param>
        /// <param name="obsDatosNotificacion">Observaciones de la notificación de la tercero</param>
        /// <param name="lugarNotificacionOtro">Texto cuando el cod del lugar es igual al cod de otro</param>
        public void Insertar(decimal codPrestacionEconomica, string numeroSolicitud, DateTime fechaSolicitud,
            object numeroNURF, object fechaNURF, decimal codTipoPrestacion, decimal codClasificacion, decimal codEmpleado,
            decimal codTipoSolicitante, decimal codSolicitante, string solicitante, string usuarioAsignado,
            object observaciones, decimal codTipoFuncionario, object codMotivoSolicitud,
            object montoSolicitado, List<decimal> anexos, object codTipoTercero,
            object codLugarNotificacion, object direccion, object telefono, object movil,  
            object email, object codCiudad, object codPostal, object obsDatosNotificacion,
            object lugarNotificacionOtro)
        {
            // Only the insert checks permission "I". The attachment writes and the reload below
            // run under it.
            Motor.Seguridad.Permiso("SolicitarPrestacion", "I");
            dcIns.CommandText = "INSERT INTO PrestacionEconomica_TPE (" +
                "codprestacioneconomica, numerosolicitud, fechasolicitud, numeronurf, fechanurf, " +
                "codtipoprestacion, codclasificacion, codempleado, codtiposolicitante, codsolicitante, " +
                "solicitante, usuarioasignado, observaciones, codtipofuncionario, codmotivosolicitud, " +
                "montoSolicitado, codtipotercero, codlugarnotificacion, direccion, telefono, movil, " +
                "email, codciudad, codpostal, obsdatosnotificacion, lugarnotificacionotro) " +
                "VALUES (" + 
                Motor.CrearParam(dcIns, "CodPrestacionEconomica",
                    codPrestacionEconomica) + ", " +
                Motor.CrearParam(dcIns, "NumeroSolicitud", 
                    numeroSolicitud) + ", " +
                Motor.CrearParam(dcIns, "FechaSolicitud", 
                    fechaSolicitud) + ", " +
                Motor.CrearParam(dcIns, "NumeroNURF", numeroNURF) + ", " +
                Motor.CrearParam(dcIns, "FechaNURF", fechaNURF) + ", " +
                Motor.CrearParam(dcIns, "CodTipoPrestacion", 
                    codTipoPrestacion) + ", " +
                Motor.CrearParam(dcIns, "CodClasificacion", 
                    codClasificacion) + ", " +
                Motor.CrearParam(dcIns, "CodEmpleado", 
                    codEmpleado) + ", " +
                Motor.CrearParam(dcIns, "CodTipoSolicitante", 
                    codTipoSolicitante) + ", " +
                Motor.CrearParam(dcIns, "CodSolicitante", 
                    codSolicitante) + ", " +
                Motor.CrearParam(dcIns, "Solicitante", solicitante) + ", " +
                Motor.CrearParam(dcIns, "UsuarioAsignado", 
                    usuarioAsignado) + ", " +
                Motor.CrearParam(dcIns, "Observaciones", observaciones) + ", " +
                Motor.CrearParam(dcIns, "CodTipoFuncionario", 
                    codTipoFuncionario) + ", " +
                Motor.CrearParam(dcIns, "codMotivoSolicitud", 
                    codMotivoSolicitud) + ", " +
                Motor.CrearParam(dcIns, "montoSolicitado", 
                    montoSolicitado) + ", " +                
                Motor.CrearParam(dcIns, "codTipoTercero", 
                    codTipoTercero) + ", " + 
                Motor.CrearParam(dcIns, "codLugarNotificacion", 
                    codLugarNotificacion) + ", " + 
                Motor.CrearParam(dcIns, "direccion", direccion) + ", " + 
                Motor.CrearParam(dcIns, "telefono", telefono) + ", " + 
                Motor.CrearParam(dcIns, "movil", movil) + ", " + 
                Motor.CrearParam(dcIns, "email", email) + ", " + 
                Motor.CrearParam(dcIns, "codCiudad", codCiudad) + ", " + 
                Motor.CrearParam(dcIns, "codPostal", codPostal) + ", " + 
                Motor.CrearParam(dcIns, "obsDatosNotificacion", 
                    obsDatosNotificacion) + ", " + 
                Motor.CrearParam(dcIns, "lugarNotificacionOtro",
                    lugarNotificacionOtro) + ")";

            Motor.EjecutarNoQuery(dcIns);
            
            // Attachments are written after the request row and before the reload. The audit text
            // is the reloaded row's JSON followed by the attachment list returned here.
            var pistaAnexos = ActualizarAnexos(codPrestacionEconomica, anexos);

            // Read back the stored row instead of serializing the arguments. Seleccionar is called
            // without auditing, so no separate "S" entry is written.
            Seleccionar(codPrestacionEconomica);
            var pistaActual = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "SolicitarPrestacion", "I", pistaActual + pistaAnexos);

        }

        private string ActualizarAnexos(decimal codPrestacionEconomica, List<decimal> anexos)
        {
            // Replace rather than merge: every existing attachment link for the request is
            // deleted, then one row is inserted per code in the list. An empty list leaves the
            // request with no attachments. A null list throws in the foreach after the delete has
            // already run.
            dcDelAnexo.CommandText = "DELETE FROM AnexoXPrestacion_TPE WHERE " +
                "codprestacioneconomica = " +
                Motor.CrearParam(dcDelAnexo, "CodPrestacionEconomica", codPrestacionEconomica);

            Motor.EjecutarNoQuery(dcDelAnexo);

            // A single INSERT is built once, and only the CodAnexo value changes on each pass. A
            // code that appears twice in the list is inserted twice.
            dcInsAnexo.CommandText = "INSERT INTO AnexoXPrestacion_TPE (" +
                "codanexo, " +
                "codprestacioneconomica) VALUES (" +
                Motor.CrearParam(dcInsAnexo, "CodAnexo") + ", " +
                Motor.CrearParam(dcInsAnexo, "CodPrestacionEconomica", 
                    codPrestacionEconomica) + ")";

            // The audit fragment lists the codes separated by commas. Example: {3, 7} gives ",
            // Anexos: 3,7". An empty list gives ", Anexos: " because TrimEnd removes only commas.
            string pistaAnexos = ", Anexos: ";
            foreach (var codAnexo in anexos)
            {
                Motor.ValorParam(dcInsAnexo, "CodAnexo", codAnexo);
                Motor.EjecutarNoQuery(dcInsAnexo);
                pistaAnexos = pistaAnexos + codAnexo + ",";
            }
            return pistaAnexos.TrimEnd(',');
        }

        /// <summary>
        /// Actualiza una solicitud de prestacion
        /// </summary>
        /// <param name="codPrestacionEconomica"> Código de la prestación economica</param>
        /// <param name="fechaSolicitud">Fecha de la solicitud de la prestación</param>
        /// <param name="numeroNURF">Número del NURF de la prestación</param>
        /// <param name="fechaNURF">Fecha del NURF de la prestación</param>
        /// <param name="codTipoPrestacion">Código del tipo de la prestación</param>
        /// <param name="codClasificacion">Código de la clasificación de la prestación</param>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="codTipoSolicitante">Código del tipo de solicitante</param>
        /// <param name="codSolicitante">Código del solicitante</param>
        /// <param name="solicitante">Nombre del solicitante</param>
        /// <param name="usuarioAsignado">Usuario asignado al solicitante</param>
        /// <param name="observaciones">Observaciones de la solicitud de la prestación</param>
        /// <param name="codTipoFuncionario">Código del tipo de funcionario de la prestación</param>
        /// <param name="codMotivoSolicitud">Código del motivo de solicitud</param>
        /// <param name="montoSolicitado">Monto de la solicitud</param>
        /// <param name="anexos">Lista con anexos de la solicitud</param>
        /// <param name="codTipoTercero">Código del tipo de tercero de la prestación</param>
        /// <param name="codLugarNotificacion">Código del lugar de notificación</param>
        /// <param name="direccion">Dirección donde se realiza la notificación</param>
        /// <param name="telefono">Teléfono del lugar de la notificación</param>
        /// <param name="movil">Número de teléfono movil</param>
        /// <param name="email">Correo electrónico de la notificación</param>
        /// <param name="codCiudad">Código de la ciudad</param>
        /// <param name="codPostal">Código postal</param>
        /// <param name="obsDatosNotificacion">Observaciones de la notificación de la tercero</param>
        /// <param name="lugarNotificacionOtro">Texto cuando el cod del lugar es igual al cod de otro</param>
        public void Actualizar(decimal codPrestacionEconomica, string numeroSolicitud, DateTime fechaSolicitud,
            object numeroNURF, object fechaNURF, decimal codTipoPrestacion, decimal codClasificacion, decimal codEmpleado,
            decimal codTipoSolicitante, decimal codSolicitante, string solicitante, string usuarioAsignado,
            object observaciones, decimal codTipoFuncionario, object codMotivoSolicitud,
            object montoSolicitado, List<decimal> anexos, object codTipoTercero, 
            object codLugarNotificacion, object direccion, object telefono, object movil,
            object email, object codCiudad, object codPostal, object obsDatosNotificacion,
            object lugarNotificacionOtro)
        {
            // dcUpd is shared with the other update methods, so its parameters are cleared before
            // the statement is rebuilt. The key column is only in the WHERE clause and never
            // changes.
            Motor.Seguridad.Permiso("SolicitarPrestacion", "U");
            dcUpd.Parameters.Clear();
            dcUpd.CommandText = "UPDATE " +
                "PrestacionEconomica_TPE" +
                " SET " +
                "numerosolicitud = " +
                    Motor.CrearParam(dcUpd, "NumeroSolicitud", 
                    numeroSolicitud) + ",  " +
                "fechasolicitud = " +
                    Motor.CrearParam(dcUpd, "FechaSolicitud", 
                        fechaSolicitud) + ",  " +
                "numeronurf = " +
                    Motor.CrearParam(dcUpd, "NumeroNURF", numeroNURF) + ",  " +
                "fechanurf = " +
                    Motor.CrearParam(dcUpd, "FechaNURF", fechaNURF) + ",  " +
                "codtipoprestacion = " +
                    Motor.CrearParam(dcUpd, "CodTipoPrestacion", codTipoPrestacion) + ",  " +
                "codclasificacion = " +
                    Motor.CrearParam(dcUpd, "CodClasificacion", codClasificacion) + ",  " +
                "codempleado = " +
                    Motor.CrearParam(dcUpd, "CodEmpleado", codEmpleado) + ",  " +
                "codtiposolicitante = " +
                    Motor.CrearParam(dcUpd, "CodTipoSolicitante", codTipoSolicitante) + ",  " +
                "codsolicitante = " +
                    Motor.CrearParam(dcUpd, "CodSolicitante", codSolicitante) + ",  " +
                "solicitante = " +
                    Motor.CrearParam(dcUpd, "Solicitante", solicitante) + ",  " +
                "usuarioasignado = " +
                    Motor.CrearParam(dcUpd, "UsuarioAsignado", usuarioAsignado) + ",  " +
                "observaciones = " +
                    Motor.CrearParam(dcUpd, "Observaciones", observaciones) + ",  " +
                "codtipofuncionario = " +
                    Motor.CrearParam(dcUpd, "CodTipoFuncionario", 
                        codTipoFuncionario) + ",  " +
                "codmotivosolicitud = " +
                    Motor.CrearParam(dcUpd, "codMotivoSolicitud", 
                        codMotivoSolicitud) + ",  " +
                "montosolicitado = " +
                    Motor.CrearParam(dcUpd, "montoSolicitado", 
                        montoSolicitado) + ",  " +
                "codtipotercero = " +
                    Motor.CrearParam(dcUpd, "codTipoTercero", codTipoTercero) + ",  " +
                "codlugarnotificacion = " +
                    Motor.CrearParam(dcUpd, "codLugarNotificacion", codLugarNotificacion) + ",  " +
                "direccion = " +
                    Motor.CrearParam(dcUpd, "direccion", direccion) + ",  " +
                "telefono = " +
                    Motor.CrearParam(dcUpd, "telefono", telefono) + ",  " +
                "movil = " +
                    Motor.CrearParam(dcUpd, "movil", movil) + ",  " +
                "email = " +
                    Motor.CrearParam(dcUpd, "email", email) + ",  " +
                "codciudad = " +
                    Motor.CrearParam(dcUpd, "codCiudad", codCiudad) + ",  " +
                "codpostal = " +
                    Motor.CrearParam(dcUpd, "codPostal", codPostal) + ",  " +
                "obsdatosnotificacion = " +
                    Motor.CrearParam(dcUpd, "obsDatosNotificacion", obsDatosNotificacion) + ",  " +
                "lugarnotificacionotro = " +
                    Motor.CrearParam(dcUpd, "lugarNotificacionOtro", lugarNotificacionOtro) +
                " WHERE " +
                "codprestacioneconomica = " +
                    Motor.CrearParam(dcUpd, "CodPrestacionEconomica", codPrestacionEconomica);

            // Take the snapshot before the UPDATE runs. Seleccionar overwrites DataSource, so
            // moving this after EjecutarNoQuery would record the new values as the previous state.
            // Seleccionar uses dcSel, so the dcUpd text and parameters built above stay intact.
            Seleccionar(codPrestacionEconomica);
            string pistaAnterior = Motor.Auditoria.SerializarJson(DataSource);

            Motor.EjecutarNoQuery(dcUpd);

            // Attachments are replaced after the row update, and their list is appended to the
            // new-state audit text only.
            string pistaAnexos = ActualizarAnexos(codPrestacionEconomica, anexos);

            Seleccionar(codPrestacionEconomica);
            string pistaActual = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "SolicitarPrestacion", "U", pistaActual + pistaAnexos, pistaAnterior);

        }

        /// <summary>
        /// Actualiza la información extra de Gestion Manual o reemplazo
        /// </summary>
        /// <param name="codPrestacionEconomica"> Código de la prestación económica</param>
        /// <param name="edad">Edad</param>
        /// <param name="fechaStatus">Fecha del estado</param>   
        public void ActualizarInformacionGestion(decimal codPrestacionEconomica, object edad, object fechaStatus)
        {
            // This updates only edad and fechastatus. Nothing is reloaded and no audit entry is
            // written.
            Motor.Seguridad.Permiso("SolicitarPrestacion", "U");
            dcUpd.Parameters.Clear();
            dcUpd.CommandText = "UPDATE PrestacionEconomica_TPE SET " +
                "edad = " +
                    Motor.CrearParam(dcUpd, "Edad", edad) + ",  " +
                "fechastatus = " +
                    Motor.CrearParam(dcUpd, "FechaStatus", fechaStatus) +
                " WHERE " +
                "codprestacioneconomica = " +
                    Motor.CrearParam(dcUpd, "CodPrestacionEconomica", codPrestacionEconomica);

            Motor.EjecutarNoQuery(dcUpd);

        }

        /// <summary>
        /// Actualiza la informacion del proceso cuando se hace cambio de responsabilidad
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación</param>
        /// <param name="usuarioAsignado">Usuario al cual se le asigna el proceso</param>
        public void ActualizarUsuarioAsignado(decimal codPrestacionEconomica, string usuarioAsignado)
        {
            dcUpd.Parameters.Clear();
            dcUpd.CommandText = "UPDATE PRESTACIONECONOMICA_TPE SET " +
                "USUARIOASIGNADO = " +
                    Motor.CrearParam(dcUpd, "UsuarioAsignado", usuarioAsignado) +
                " WHERE " + "CODPRESTACIONECONOMICA = " +
                    Motor.CrearParam(dcUpd, "CodPrestacionEconomica", codPrestacionEconomica);

            // Same order as in Actualizar: capture the before image, run the UPDATE, reload, and
            // write both images to the audit. Unlike Actualizar, this method checks no permission.
            Seleccionar(codPrestacionEconomica);
            string pistaAnterior = Motor.Auditoria.SerializarJson(DataSource);
            
            Motor.EjecutarNoQuery(dcUpd);

            Seleccionar(codPrestacionEconomica);
            string pistaActual = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "SolicitarPrestacion", "U", pistaActual, pistaAnterior);

        }

        /// <summary>
        /// Elimina una solicitud de prestacion
        /// </summary>
        /// <param name="codPrestacionEconomica"> Código de la prestación</param>
        public void Eliminar(decimal codPrestacionEconomica)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "D");
            dcDel.CommandText = "DELETE FROM PrestacionEconomica_TPE WHERE " +
                "codprestacioneconomica = " +
                Motor.CrearParam(dcDel, "CodPrestacionEconomica", codPrestacionEconomica);

            // Load and serialize the row before deleting it, because afterwards nothing is left to
            // read. The audit entry for a delete holds only this previous state.
            Seleccionar(codPrestacionEconomica);
            string pistaAnterior = Motor.Auditoria.SerializarJson(DataSource);
            
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("PE", "SolicitarPrestacion", "D", pistaAnterior);

        }

        #endregion
        #region Propiedades
        /// <summary>
        /// Orígen de datos de la entidad SolicitarPrestacion
        /// </summary>
        public SolicitarPrestacionDs.PrestacionEconomica_TPEDataTable DataSource
        {
            // This is the table filled by the last Seleccionar or SeleccionarSimple. Insertar,
            // Actualizar, ActualizarUsuarioAsignado and Eliminar all reload it, so its content
            // changes after those calls.
            get { return (SolicitarPrestacionDs.PrestacionEconomica_TPEDataTable)dsSolicitarPrestacion.Tables["PrestacionEconomica_TPE"]; }
        }

        /// <summary>
        /// Orígen de datos de la información del docente
        /// </summary>
        public SolicitarPrestacionDs.InformacionDocenteDataTable DataSourceInformacionDocente
        {
            // Filled only by CargarInformacionDocente.
            get { return (SolicitarPrestacionDs.InformacionDocenteDataTable)dsSolicitarPrestacion.Tables["InformacionDocente"]; }
        }
        #endregion
        #region Metodos adicionales

        /// <summary>
        /// Carga la información del docente
        /// </summary>
        /// <param name="codEmpleado">Código del Docente</param>
        public void CargarInformacionDocente(decimal codEmpleado)
        {
            dcSel.Parameters.Clear();
            // This returns the teacher's linkage detail with the latest non-null start date among
            // rows of tiporeg 1 or 2 whose codesquema appears in the 'IXDEDOR_DESQU' alias list. If
            // two such rows share that date, both are returned.
            dcSel.CommandText = "SELECT vd.codempleado, vt.vinculaciontipo tipovinculacion, " +
                "" + Motor.Sql.Owner() + "AliasNumero_FRH('PREECOREGPEN', d.regimenpensiones) regimenpensiones, rc.REGIMENCESANTIASFG regimencesantias, d.conpasivo, " +
                "sf.situadoFiscal, vc.cargo, vd.grado " +
                "FROM Docente_TPP d " +
                "    INNER JOIN VinculacionDet_TPP vd ON d.numvinculacion = vd.numvinculacion " +
                "    INNER JOIN VINCULACIONCARGOEMPRESA_VIPP vc ON vd.numvinculacion = vc.numvinculacion " +
                "AND vd.vinculaciondet = vc.vinculaciondet " +
                "    LEFT JOIN REGIMENCESANTIASFG_TPP rc ON rc.CODREGIMENCESANTIASFG = d.CODREGIMENCESANTIASFG " +
                "    LEFT JOIN SituadoFiscal_TPP sf ON sf.codsituadofiscal = d.codsituadofiscal " +
                "    INNER JOIN VinculacionTipo_TPP vt ON vd.codvinculaciontipo = vt.codvinculaciontipo " +
                "WHERE vd.tiporeg IN (1, 2) " +
                "AND vd.codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado) +
                " AND VD.FECHAINI IS NOT NULL " +
                "AND vd.fechaini = ( " +
                    "SELECT MAX(vd2.fechaini) " +
                    "FROM VinculacionDet_TPP vd2 " +
                    "WHERE vd2.codempleado = vd.codempleado " +
                    "AND vd2.tiporeg IN (1, 2) " +
                    "AND VD2.FECHAINI IS NOT NULL " +
                    "AND EXISTS ( " +
                        "SELECT 1 " +
                        "FROM ALIASNUMERODET_TH AN " +
                        "WHERE AN.CODALIASNUMERO = 'IXDEDOR_DESQU' " +
                        "AND AN.CODENTRADA = VD2.CODESQUEMA " +
                    ") " +
                ") " +
                "AND EXISTS ( " +
                    "SELECT 1 " +
                    "FROM ALIASNUMERODET_TH AN " +
                    "WHERE AN.CODALIASNUMERO = 'IXDEDOR_DESQU' " +
                    "AND AN.CODENTRADA = VD.CODESQUEMA " +
                ")"; 

            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "InformacionDocente");
        }

        /// <summary>
        /// Information regarding the existence of the prestacioneconomica
        /// </summary>
        /// <param name="numeroSolicitud">numeroSolicitud</param>
        public bool ExistePrestacionXNumeroSolicitud(string numeroSolicitud,
            decimal codPrestacionEconomica)
        {
            // The request's own code is excluded, so an update keeping its number is not reported
            // as a duplicate. A new request can pass a code that no row has.
            var sql = "SELECT 1 FROM PrestacionEconomica_TPE WHERE numerosolicitud = " + 
                Motor.Sql.Cadena(numeroSolicitud) + " AND codprestacioneconomica <> " + codPrestacionEconomica;
            // LeerEscalar returns 1 when a row matches and the default 0 otherwise, which maps to
            // true or false.
            return (Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(sql, 0))));
        }

        /// <summary>
        /// Registra la evolución de la prestacion
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de Prestacion</param>
        /// <param name="codEstadoPrestacion">Código de Estado de Prestacion</param>
        /// <param name="fecha">Fecha en que se cambia el estado de la prestacion</param>
        /// <param name="usuario">Usuario que cambia de estado la prestacion</param>
        public void InsertarEvolucion(decimal codPrestacionEconomica, decimal codEstadoPrestacion,
            DateTime fecha, string usuario)
        {
            // State history row without a snapshot of values.
            dcInsEvolucion.CommandText = "INSERT INTO EvolucionPrestacion_TPE (" +
                "codprestacioneconomica, " +
                "codestadoprestacion, " +
                "fecha, " +
                "usuario) VALUES (" +
                Motor.CrearParam(dcInsEvolucion, "CodPrestacionEconomica",
                    codPrestacionEconomica) + ", " +
                Motor.CrearParam(dcInsEvolucion, "CodEstadoPrestacion",
                    codEstadoPrestacion) + ", " +
                Motor.CrearParam(dcInsEvolucion, "Fecha", fecha) + ", " +
                Motor.CrearParam(dcInsEvolucion, "Usuario", usuario) + ")";

            Motor.EjecutarNoQuery(dcInsEvolucion);

        }

        /// <summary>
        /// Registra la evolución con valores anteriores
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de Prestacion</param>
        /// <param name="codEstadoPrestacion">Código de Estado de Prestacion</param>
        /// <param name="fecha">Fecha en que se cambia el estado de la prestacion</param>
        /// <param name="usuario">Usuario que cambia de estado la prestacion</param>
        public void InsertarEvolucion(decimal codPrestacionEconomica, decimal codEstadoPrestacion,
            DateTime fecha, string usuario, string valoresJson)
        {
            // Same as the other overload, plus the JSON in "valores".
            dcInsEvolucion.CommandText = "INSERT INTO EvolucionPrestacion_TPE (" +
                "codprestacioneconomica, " +
                "codestadoprestacion, " +
                "fecha, " +
                "usuario, " +
                "valores) VALUES (" +
                Motor.CrearParam(dcInsEvolucion, "CodPrestacionEconomica",
                    codPrestacionEconomica) + ", " +
                Motor.CrearParam(dcInsEvolucion, "CodEstadoPrestacion",
                    codEstadoPrestacion) + ", " +
                Motor.CrearParam(dcInsEvolucion, "Fecha", fecha) + ", " +
                Motor.CrearParam(dcInsEvolucion, "Usuario", usuario) + ", " +
                Motor.CrearParam(dcInsEvolucion, "Valores", valoresJson) + ")";

            Motor.EjecutarNoQuery(dcInsEvolucion);

        }

        /// <summary>
        /// Obtiene la evolución de la prestación
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de Prestacion</param>
        /// <returns>Tabla con la evolución</returns>
        public DataTable ObtenerEvolucionPrestacion(decimal codPrestacionEconomica)
        {
            dcSel.Parameters.Clear();
            // Newest first. The result goes to the dataset table "EvolucionPrestacion_TPE", which
            // ObtenerEvolucionPrestacionXEmpleado also fills with fewer columns. The returned
            // table is the same object in both methods.
            dcSel.CommandText = "SELECT ep.codprestacioneconomica, " +
                "e.codestadoprestacion, " +
                "e.estadoprestacion, " +
                "ep.fecha, " +
                "ep.usuario, " +
                "valores, " +
                "e.descripcion" +
                " FROM EvolucionPrestacion_TPE ep " +
                " INNER JOIN EstadoPrestacion_TPE e ON " +
                "ep.codestadoprestacion = " +
                "e.codestadoprestacion" +
                " WHERE " +
                "ep.codprestacioneconomica = " +
                Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica) +
                " ORDER BY fecha DESC";

            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "EvolucionPrestacion_TPE");
            return dsSolicitarPrestacion.Tables["EvolucionPrestacion_TPE"];

        }

        /// <summary>
        /// Indica si la prestación tiene anexos
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación</param>
        public bool ExisteAnexoXPrestacion(decimal codPrestacionEconomica)
        {
            // This returns true when at least one attachment link exists and false when none do,
            // using the default 0.
            var sql = "SELECT 1 FROM AnexoXPrestacion_TPE WHERE " +
                "codprestacioneconomica = " + codPrestacionEconomica;
            return (Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(sql, 0))));
        }

        /// <summary>
        /// Lists the attachments allowed for a type of benefit. The result is loaded into
        /// "AnexoXTipoPrestacion_TPE", the same table that ObtenerAnexoXTipoPrestacionYMotivo
        /// fills.
        /// </summary>
        public DataTable ObtenerAnexoXTipoPrestacion(decimal codTipoPrestacion)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT a.codanexo, a.anexo FROM " +
                "AnexoXTipoPrestacion_TPE at INNER JOIN Anexo_TPE a " +
                "ON at.codanexo = a.codanexo WHERE at.codtipoprestacion = " +
                Motor.CrearParam(dcSel, "CodTipoPrestacion", codTipoPrestacion);

            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "AnexoXTipoPrestacion_TPE");
            return dsSolicitarPrestacion.Tables["AnexoXTipoPrestacion_TPE"];
        }

        /// <summary>
        /// This narrows the attachments for the type to those that are also linked to the request
        /// motive. An attachment linked to the type but not to the motive is left out.
        /// </summary>
        public DataTable ObtenerAnexoXTipoPrestacionYMotivo(decimal codTipoPrestacion,
            decimal codMotivoSolicitud)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT a.codanexo, a.anexo FROM " +
                "AnexoXTipoPrestacion_TPE at " +
                "INNER JOIN Anexo_TPE a ON at.codanexo = a.codanexo " +
                "WHERE at.codtipoprestacion = " +
                Motor.CrearParam(dcSel, "codTipoPrestacion", codTipoPrestacion) +
                " AND EXISTS (" +
                "SELECT 1 " +
                "FROM AnexoXMotivo_TPE am " +
                " WHERE am.codanexo = a.codanexo " +
                " AND am.codmotivosolicitud = " + 
                Motor.CrearParam(dcSel, "codMotivoSolicitud", codMotivoSolicitud) +
                " )";
            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "AnexoXTipoPrestacion_TPE");
            return dsSolicitarPrestacion.Tables["AnexoXTipoPrestacion_TPE"];
        }

        /// <summary>
        /// REtorna el cod del tipo Padre de la prestacion economica segun el codigo enviado como parámetro
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de la prestación</param>
        /// <returns>Código del Tipo Prestacion Padre </returns>
        public decimal ObtenerCodTipoPrestacionPadre(decimal codTipoPrestacion)
        {
            string sql = "SELECT codtipoprestacionpadre" +
                " FROM TipoPrestacion_TPE" +
                " WHERE codtipoprestacion = " + codTipoPrestacion;
            // Returns -1 when the type does not exist.
            return Convert.ToDecimal(Motor.LeerEscalar(sql, -1m));
        }

        /// <summary>
        /// Returns an empty string when the type does not exist.
        /// </summary>
        public string ObtenerTipoPrestacion(decimal codTipoPrestacion)
        {
            string sql = "SELECT tipoprestacion" +
                " FROM TipoPrestacion_TPE" +
                " WHERE codtipoprestacion = " + codTipoPrestacion;
            return Motor.LeerEscalar(sql, string.Empty).ToString();
        }

        /// <summary>
        /// Obtiene los anexos de una prestación economica
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación </param>
        public List<decimal> ObtenerAnexos(decimal codPrestacionEconomica)
        {
            List<decimal> codAnexos = new List<decimal>();
            // A separate command is used so that dcSel and the other shared commands keep their
            // text and parameters.
            using (IDbCommand dcTmpAnexos = Motor.CrearCommand(cnBD))
            {
                dcTmpAnexos.CommandText = "SELECT ap.codanexo" +
                    " FROM AnexoXPrestacion_TPE ap" +
                    " WHERE ap.codprestacioneconomica = " +
                        Motor.CrearParam(dcTmpAnexos, "CodPrestacionEconomica", 
                        codPrestacionEconomica);

                // The reader needs an open connection, so this method opens cnBD itself. The
                // finally block closes it even if reading fails. GetDecimal requires codanexo to
                // come back as a decimal.
                try
                {
                    cnBD.Open();
                    using (IDataReader dr = Motor.CrearDataReader(dcTmpAnexos))
                    {
                        while (dr.Read())
                            codAnexos.Add(dr.GetDecimal(0));
                    }
                }
                finally
                {
                    cnBD.Close();
                }
            }
            return codAnexos;
        }

        /// <summary>
        /// Evolution of all of an employee's requests, newest first. It shares its dataset table
        /// with ObtenerEvolucionPrestacion, but returns no "valores" or "descripcion" columns.
        /// </summary>
        public DataTable ObtenerEvolucionPrestacionXEmpleado(decimal codEmpleado)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT " +
                "ep.codprestacioneconomica, " +
                "e.codestadoprestacion, " +
                "e.estadoprestacion, " +
                "ep.fecha, " +
                "ep.usuario" +
                " FROM EvolucionPrestacion_TPE ep " +
                " INNER JOIN EstadoPrestacion_TPE e ON " +
                "ep.codestadoprestacion = " +
                "e.codestadoprestacion" +
                "  INNER JOIN PrestacionEconomica_TPE pe ON " +
                "ep.codprestacioneconomica = " +
                "pe.codprestacioneconomica" +
                " WHERE pe.codempleado = " +
                Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado) +
                " ORDER BY fecha DESC";

            Motor.CargarDatos(dsSolicitarPrestacion, daDatos, "EvolucionPrestacion_TPE");
            return dsSolicitarPrestacion.Tables["EvolucionPrestacion_TPE"];
        }

        /// <summary>
        /// Returns 0 when the motive does not exist.
        /// </summary>
        public decimal ObtenerTiempoMinimo(decimal codMotivoSolicitud)
        {
            string sql = "SELECT tiempominimo" +
                " FROM MotivoSolicitud_TPE" +
                " WHERE codmotivosolicitud = " + codMotivoSolicitud;
            return Convert.ToDecimal(Motor.LeerEscalar(sql, 0));
        }

        #endregion

        /// <summary>
        /// Owned objects are disposed only on an explicit dispose. Fields are set to null on both
        /// paths before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsSolicitarPrestacion.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
                dcInsEvolucion.Dispose();
                dcDelAnexo.Dispose();
                dcInsAnexo.Dispose();
            }
            dsSolicitarPrestacion = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            dcDel = null;
            dcInsEvolucion = null;
            dcDelAnexo = null;
            dcInsAnexo = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The typed dataset holds every table this class loads. The returned DataTables belong to
        /// it and become unusable once it is disposed.
        /// </summary>
        private SolicitarPrestacionDs dsSolicitarPrestacion;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;

        private IDbCommand dcInsEvolucion;
        private IDbCommand dcDelAnexo;
        private IDbCommand dcInsAnexo;
    }
}
