/*
 * Business layer for pension acrecimiento records that guards each operation with a check on
 * Motor.Seguridad and hands data access to a PensionadoAcrecimientoBD built on the same Motor.
 * Saving a novedad runs three checks in turn: the retroactive end date, the share total of all
 * beneficiaries over time, and the start date against the other beneficiaries' open novedades.
 * Only after these checks pass is the record inserted and any attached file uploaded to the NAS
 * folder and registered. Confirming needs two things: the permission for the record's motive, and
 * the current user must match the assigned user. Only then is the confirmation written.
 */
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Gets Motor from BasePrc, and each instance owns one data-access object.
    /// </summary>
    public class PensionadoAcrecimientoPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor from the inherited Motor, so queries and security checks
        /// share one engine.
        /// </summary>
        PensionadoAcrecimientoBD _pensionadoAcrecimientoBD;

        public PensionadoAcrecimientoPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _pensionadoAcrecimientoBD = new PensionadoAcrecimientoBD(Motor);
        }

        public void CargarFiltro(FiltroAcrecimientoViewModel filtro)
        {
            // Permiso is called only for its effect; a denial is expected to throw, which is how
            // VerificarPermisoConfirmar reads it. The filter is then never queried.
            Motor.Seguridad.Permiso("ConsultaAcrecimiento", "U");
            filtro.FiltroLista = _pensionadoAcrecimientoBD.CargarFiltro(filtro, true);
        }

        public void CargarFiltroGestion(FiltroGestionAcrecimientoViewModel filtro)
        {
            Motor.Seguridad.Permiso("GestionAcrecimiento", "U");
            filtro.FiltroLista = _pensionadoAcrecimientoBD.CargarFiltroGestion(filtro, true);
        }

        public DetalleAcrecimientoViewModel CargarDetalle(decimal numVinculacion, decimal codCausante)
        {
            Motor.Seguridad.Permiso("ConsultaAcrecimiento", "U");
            // The detail row is loaded first. Representative data is keyed by vinculación alone,
            // and beneficiaries by vinculación and causante.
            var detalle = _pensionadoAcrecimientoBD.CargarDetalleAcrecimiento(numVinculacion, codCausante);
            detalle.DatosRepresentante = _pensionadoAcrecimientoBD.CargarDatosRepresentante(numVinculacion);

            detalle.Beneficiarios = _pensionadoAcrecimientoBD.CargarBeneficiarios(numVinculacion, codCausante);
            return detalle;
        }

        public ICollection<AcrecimientoHistoricos> CargarHistoricos(decimal numVinculacion, decimal codCausante)
        {
            return _pensionadoAcrecimientoBD.CargarHistoricosAcrecimiento(numVinculacion);
        }

        public ICollection<string> CargarListaUsuariosAcrecimiento(decimal codMotivoAcrecimiento)
        {
            // The key includes the decimal's scale, so 4m gives "ConfirmarAcrecimiento-4" but 4.0m
            // gives "ConfirmarAcrecimiento-4.0". The same format is used in
            // ObtenerUsuarioAsignarAcrecimiento and VerificarPermisoConfirmar.
            string movimiento = $"ConfirmarAcrecimiento-{codMotivoAcrecimiento}";
            return _pensionadoAcrecimientoBD.CargarListaUsuariosAcrecimiento(movimiento, "U");
        }

        public string ObtenerUsuarioAsignarAcrecimiento(decimal codMotivoAcrecimiento)
        {
            return _pensionadoAcrecimientoBD.ObtenerUsuarioAsignarAcrecimiento($"ConfirmarAcrecimiento-{codMotivoAcrecimiento}", "U");
        }

        public List<MotivoAcrecimiento_MPP> CargarMotivosAcrecimiento()
        {
            return _pensionadoAcrecimientoBD.CargarMotivosAcrecimiento();
        }

        public List<NovedadAcrecimiento_MPP> CargarNovedadesAcrecimiento()
        {
            return _pensionadoAcrecimientoBD.CargarNovedadesAcrecimiento();
        }

        /// <summary>
        /// Verifica si el usuario tiene permiso dinámico para confirmar acrecimientos de un tipo específico
        /// </summary>
        /// <param name="codMotivoAcrecimiento">Código del motivo del acrecimiento</param>
        /// <returns>True si tiene permiso, False si no</returns>
        public bool VerificarPermisoConfirmar(decimal codMotivoAcrecimiento)
        {
            string movimiento = $"ConfirmarAcrecimiento-{codMotivoAcrecimiento}";

            // Any exception thrown by Permiso turns into false, not only a denial.
            bool tienePermiso = true;
            try
            {
                Motor.Seguridad.Permiso(movimiento, "U");
            }
            catch
            {
                tienePermiso = false;
            }

            return tienePermiso;
        }

        public void GuardarNuevaNovedad(NuevoAcrecimientoViewModel modelo, HttpPostedFileBase archivo = null)
        {
            // Validation runs before the insert, so an invalid novedad writes nothing.
            ValidarNovedadAcrecimiento(modelo);
            decimal codAcrecimiento = _pensionadoAcrecimientoBD.GuardarNovedadAcrecimiento(modelo.ConvertirAModelo());

            // A file is uploaded only when a file was passed and the insert returned a positive
            // code.
            if (codAcrecimiento > 0 && archivo != null)
            {
                CargarDocumentoAcrecimiento(codAcrecimiento, archivo);
            }
        }

        private void CargarDocumentoAcrecimiento(decimal codAcrecimiento, HttpPostedFileBase archivo)
        {
            // GuardarNuevaNovedad already filters out a null file, so here the zero-length check
            // is what rejects an empty upload.
            if (archivo == null || archivo.ContentLength == 0)
                throw new ApplicationException("Debe seleccionar un archivo");

            // GetFileName drops any directory part sent by the client.
            string nombreOriginal = Path.GetFileName(archivo.FileName);
            string extension = Path.GetExtension(nombreOriginal);

            // The stored name is the code, the local time to the second, and the original
            // extension, e.g. code 57 with ".pdf" gives "57_<yyyyMMddHHmmss>.pdf". Two uploads for
            // one code in the same second get the same name.
            string nombreArchivo = $"{codAcrecimiento}_{DateTime.Now:yyyyMMddHHmmss}{extension}";
            var nas = new PensionadoAcrecimientoNas();
            nas.CargarDocumento(codAcrecimiento, EnumCarpetaAcrecimiento.Documentos, archivo.InputStream, nombreArchivo);

            // The row links the display name (read by ObtenerNombreDocumento) to the stored name
            // and to the folder, saved as the enum's name.
            _pensionadoAcrecimientoBD.InsertarDocumentoAcrecimiento(codAcrecimiento, nombreOriginal, nombreArchivo, EnumCarpetaAcrecimiento.Documentos.ToString());
        }

        public Stream DescargarDocumento(decimal codAcrecimiento)
        {
            var documento = _pensionadoAcrecimientoBD.ObtenerDocumentoAcrecimiento(codAcrecimiento);

            if (documento == null)
                throw new ApplicationException("No se encontró el documento");

            var nas = new PensionadoAcrecimientoNas();
            // Reads from the same Documentos folder used on upload, by the record's NOMBRE value.
            return nas.DescargarDocumento(codAcrecimiento, EnumCarpetaAcrecimiento.Documentos, documento.NOMBRE);
        }

        public string ObtenerNombreDocumento(decimal codAcrecimiento)
        {
            var documento = _pensionadoAcrecimientoBD.ObtenerDocumentoAcrecimiento(codAcrecimiento);
            // Returns null when no document row exists, where DescargarDocumento throws instead.
            return documento?.NOMBREORIGINAL;
        }

        /// <summary>
        /// Confirma un acrecimiento
        /// </summary>
        /// <param name="codAcrecimiento">Código de la novedad de acrecimiento a confirmar</param>
        public void ConfirmarAcrecimiento(decimal codAcrecimiento)
        {
            // The motive comes from the stored record, not from the caller. The permission check
            // runs first, then the assigned-user check, and both throw before anything is written.
            if (!VerificarPermisoConfirmar(_pensionadoAcrecimientoBD.SeleccionarMotivoAcrecimiento(codAcrecimiento)))
                throw new ApplicationException("No tiene permiso para confirmar este tipo de acrecimiento");

            VerificarUsuarioConfirmar(codAcrecimiento);

            _pensionadoAcrecimientoBD.ConfirmarAcrecimiento(codAcrecimiento);
        }

        /// <summary>
        /// Verifica que el usuario actual sea el asignado a confirmar el acrecimiento
        /// </summary>
        /// <param name="codAcrecimiento">Código del acrecimiento</param>
        /// <exception cref="ApplicationException">Si el usuario no es el asignado o no hay usuario asignado</exception>
        private void VerificarUsuarioConfirmar(decimal codAcrecimiento)
        {
            string usuarioAsignado = _pensionadoAcrecimientoBD.SeleccionarUsuarioConfirmarAsignado(codAcrecimiento);

            // A null, empty or whitespace assignment counts as unassigned.
            if (string.IsNullOrWhiteSpace(usuarioAsignado))
                throw new ApplicationException("No se ha asignado al acrecimiento");

            // Matching ignores case under the current culture.
            if (!string.Equals(usuarioAsignado, Motor.Certificado.Usuario, StringComparison.CurrentCultureIgnoreCase))
                throw new ApplicationException(
                    $"El usuario {usuarioAsignado} no es el asignado al acrecimiento");
        }

        /// <summary>
        /// Carga los acrecimientos futuros pendientes de aplicar
        /// </summary>
        /// <returns>Lista de acrecimientos futuros</returns>
        public ICollection<Acrecimientos_MPP> CargarAcrecimientosFuturosParaAplicar()
        {
            return _pensionadoAcrecimientoBD.CargarAcrecimientosFuturosParaAplicar();
        }

        /// <summary>
        /// Aplica un acrecimiento futuro
        /// </summary>
        /// <param name="codAcrecimiento">Código del acrecimiento</param>
        public void AplicarAcrecimientoFuturo(decimal codAcrecimiento)
        {
            _pensionadoAcrecimientoBD.AplicarAcrecimientoFuturo(codAcrecimiento, Motor);
        }

        public void ValidarNovedadAcrecimiento(NuevoAcrecimientoViewModel modelo)
        {
            // The model-only check runs first, then the pensioner lookup, then the share total,
            // then the start-date rule.
            ValidarFechaFinRetroactiva(modelo);

            var pensionado = _pensionadoAcrecimientoBD.CargarDetalleAcrecimiento(modelo.NumVinculacion, modelo.CodCausante);
            if (pensionado == null) throw new ApplicationException("No se encontró el pensionado");

            // The causante comes from the loaded record.
            ValidarPorcentajeMaximo(modelo, pensionado.CodCausante);

            _validarFechaIniEnRangos(modelo, pensionado.CodCausante);
        }

        private void ValidarFechaFinRetroactiva(NuevoAcrecimientoViewModel modelo)
        {
            // Per its message, code 3 is the retroactive kind, and it must carry an end date.
            if (modelo.CodNovedad == 3 && !modelo.FechaFinal.HasValue)
            {
                throw new ApplicationException("La novedad retroactiva debe tener fecha final");
            }
        }

        private void ValidarPorcentajeMaximo(NuevoAcrecimientoViewModel modelo, decimal codCausante)
        {
            if (modelo.FechaInicial == null)
                throw new ApplicationException("La fecha inicial es requerida");

            var beneficiariosConNovedades = _pensionadoAcrecimientoBD.ObtenerNovedadesBeneficiariosPorCausante(codCausante);
            var fechaIni = modelo.FechaInicial.Value;
            var fechaFin = modelo.FechaFinal;

            // With no end date, only the start date is checked. The edited beneficiary counts with
            // the new share. For each other non-suspended beneficiary, the latest-starting novedad
            // covering the start date counts. E.g. others at 40 and 35 plus a new 30 gives 105,
            // which throws.
            if (fechaFin == null)
            {
                decimal sumaActual = 0;
                foreach (var beneficiario in beneficiariosConNovedades)
                {
                    if (beneficiario.EsSuspendido)
                    {
                        continue;
                    }
                    if (beneficiario.NumVinculacion == modelo.NumVinculacion)
                    {
                        sumaActual += modelo.PorcentajeAcrecentar ?? 0;
                        continue;
                    }

                    var novedadEnPeriodo = beneficiario.Novedades
                        .Where(n => n.FechaIni <= fechaIni && (n.FechaFin == null || n.FechaFin >= fechaIni))
                        .OrderByDescending(n => n.FechaIni)
                        .FirstOrDefault();

                    if (novedadEnPeriodo != null)
                    {
                        sumaActual += novedadEnPeriodo.PorcentajeAplicado;
                    }
                }

                if (sumaActual > 100)
                {
                    throw new ApplicationException($"La suma de los porcentajes de participación de todos los beneficiarios excede el 100% (Total: {sumaActual:N2}%). Debe ajustar los porcentajes para que la suma no supere el 100%.");
                }
                return;
            }

            // With an end date, the checkpoints are both ends of the new range plus every start or
            // end of any novedad that falls inside it. Suspended beneficiaries add checkpoints but
            // no share.
            var fechasIniNovedad = new List<DateTime> { fechaIni, fechaFin.Value };

            foreach (var beneficiario in beneficiariosConNovedades)
            {
                foreach (var novedad in beneficiario.Novedades)
                {
                    if (novedad.FechaIni >= fechaIni && novedad.FechaIni <= fechaFin.Value)
                        fechasIniNovedad.Add(novedad.FechaIni);

                    if (novedad.FechaFin != null && novedad.FechaFin >= fechaIni && novedad.FechaFin <= fechaFin.Value)
                        fechasIniNovedad.Add(novedad.FechaFin.Value);
                }
            }

            // Distinct merges repeated dates, and the sort means the earliest date over 100 is the
            // one reported.
            fechasIniNovedad = fechasIniNovedad.Distinct().OrderBy(f => f).ToList();

            foreach (var fecha in fechasIniNovedad)
            {
                decimal sumaActual = 0;

                foreach (var beneficiario in beneficiariosConNovedades)
                {
                    if (beneficiario.EsSuspendido)
                    {
                        continue;
                    }
                    if (beneficiario.NumVinculacion == modelo.NumVinculacion)
                    {
                        if (fecha >= fechaIni && fecha <= fechaFin.Value)
                        {
                            sumaActual += modelo.PorcentajeAcrecentar ?? 0;
                        }
                    }
                    else
                    {
                        // At each checkpoint, the other beneficiary counts with its
                        // latest-starting novedad that covers that date. A novedad counts up to
                        // and including its FechaFin.
                        var novedadEnFecha = beneficiario.Novedades
                            .Where(n => n.FechaIni <= fecha && (n.FechaFin == null || n.FechaFin >= fecha))
                            .OrderByDescending(n => n.FechaIni)
                            .FirstOrDefault();

                        if (novedadEnFecha != null)
                        {
                            sumaActual += novedadEnFecha.PorcentajeAplicado;
                        }
                    }
                }

                // The bound is inclusive: a total of exactly 100 passes.
                if (sumaActual > 100)
                {
                    throw new ApplicationException($"La suma de los porcentajes de participación de todos los beneficiarios excede el 100% en la fecha {fecha:dd/MM/yyyy} (Total: {sumaActual:N2}%). Debe ajustar los porcentajes para que la suma no supere el 100%.");
                }
            }
        }

        private void _validarFechaIniEnRangos(NuevoAcrecimientoViewModel modelo, decimal codCausante)
        {
            // This rule applies only to open-ended novedades whose code is neither 1 nor 2.
            if (modelo.CodNovedad == 2 || modelo.CodNovedad == 1 || modelo.FechaFinal != null) return;

            if (modelo.FechaInicial == null)
                throw new ApplicationException("La fecha inicial es requerida");

            var beneficiariosConNovedades = _pensionadoAcrecimientoBD.ObtenerNovedadesBeneficiariosPorCausante(codCausante);

            foreach (var beneficiario in beneficiariosConNovedades)
            {
                if (beneficiario.NumVinculacion == modelo.NumVinculacion)
                    continue;

                // Unlike the share check, suspended beneficiaries are not skipped here. Only the
                // edited beneficiary is excluded.
                var novedadesSinFechaFin = beneficiario.Novedades
                    .Where(n => n.FechaFin == null)
                    .OrderByDescending(n => n.FechaIni)
                    .ToList();

                if (!novedadesSinFechaFin.Any())
                    continue;

                var ultimaNovedadSinFechaFin = novedadesSinFechaFin.First();

                // The new start may not be earlier than the newest open novedad of any other
                // beneficiary. E.g. if another beneficiary's open novedad starts on day 10, a
                // start on day 9 throws and a start on day 10 passes.
                if (modelo.FechaInicial.Value < ultimaNovedadSinFechaFin.FechaIni)
                {
                    throw new ApplicationException($"La fecha inicial ({modelo.FechaInicial.Value:dd/MM/yyyy}) debe ser mayor o igual a la fecha de inicio de la última novedad sin fecha fin ({ultimaNovedadSinFechaFin.FechaIni:dd/MM/yyyy}) del beneficiario relacionado (vinculación {beneficiario.NumVinculacion})");
                }
            }
        }
    }
}
