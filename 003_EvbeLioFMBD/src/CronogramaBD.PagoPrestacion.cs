using System;
using System.Collections.Generic;
using System.Linq;
using PagoPrestacion_MFM = FendaNo.Modelo.FM.PagoPrestacion_MFM;
using PagoPresOT_MFM = FendaNo.Modelo.FM.PagoPresOT_MFM;
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Payments of a schedule by their state, as FendaNo's PagoPrc leaves them and the 010 processes move them on:
    /// A assigned on screen (AsignacionPago*Prc take them), P assigned to the schedule (Pago*Prc report them), C reported
    /// (ConsultarPagoPrestacionPrc asks for their answer), R marked for removal. Updates follow FendaNo.BD.FM.CronogramaBD
    /// (ActualizarPagoPrestacion, ActualizarPagoOT, ActualizarPagoAuxilios).
    /// </summary>
    public partial class CronogramaBD
    {
        private decimal? CodCronograma(string codCronogramaTexto)
        {
            return Seleccionar(codCronogramaTexto)?.CODCRONOGRAMA;
        }

        #region Pago de prestaciones

        public List<PagoPrestacion_MFM> CargarAsignarPagoPrestacionLista(string codCronogramaTexto)
        {
            return CargarPagoPrestacionLista(codCronogramaTexto, "A");
        }

        public List<PagoPrestacion_MFM> CargarParaPagoPrestacionLista(string codCronogramaTexto)
        {
            return CargarPagoPrestacionLista(codCronogramaTexto, "P");
        }

        public List<PagoPrestacion_MFM> CargarParaConsultarPagoPrestacionLista(string codCronogramaTexto)
        {
            return CargarPagoPrestacionLista(codCronogramaTexto, "C");
        }

        /// <summary>
        /// Null when the text code matches no schedule, as FendaNo's SeleccionarPagoPrestacionLista.
        /// </summary>
        private List<PagoPrestacion_MFM> CargarPagoPrestacionLista(string codCronogramaTexto, string estado)
        {
            decimal? codCronograma = CodCronograma(codCronogramaTexto);
            if (codCronograma == null)
                return null;

            return _FMContexto.PagoPrestacion_MFM.Where(x => x.CODCRONOGRAMA == codCronograma.Value && x.ESTADO == estado).ToList();
        }

        /// <summary>
        /// One benefit's payment row takes the state; a missing row is ignored.
        /// </summary>
        public void ActualizarAsignarPagoPrestacion(decimal codPrestacionEconomica, string estado)
        {
            var pago = _FMContexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (pago != null)
            {
                pago.ESTADO = estado;
                _FMContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Every payment row of the schedule in estadoActual moves to estadoNuevo (P to C once the payer took the report).
        /// </summary>
        public void ActualizarAsignarPagoPrestacion(string codCronogramaTexto, string estadoActual, string estadoNuevo)
        {
            decimal codCronograma = CodCronogramaExistente(codCronogramaTexto);
            foreach (var pago in _FMContexto.PagoPrestacion_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == estadoActual).ToList())
                pago.ESTADO = estadoNuevo;
            _FMContexto.SaveChanges();
        }

        private decimal CodCronogramaExistente(string codCronogramaTexto)
        {
            decimal? codCronograma = CodCronograma(codCronogramaTexto);
            if (codCronograma == null)
                throw new ApplicationException("No se encontro el cronograma " + codCronogramaTexto);
            return codCronograma.Value;
        }

        #endregion

        #region Pago de otros trámites

        public List<PagoPresOT_MFM> CargarAsignarPagoOTLista(string codCronogramaTexto)
        {
            return CargarPagoOTLista(codCronogramaTexto, "A");
        }

        public List<PagoPresOT_MFM> CargarParaPagoOTLista(string codCronogramaTexto)
        {
            return CargarPagoOTLista(codCronogramaTexto, "P");
        }

        private List<PagoPresOT_MFM> CargarPagoOTLista(string codCronogramaTexto, string estado)
        {
            decimal? codCronograma = CodCronograma(codCronogramaTexto);
            if (codCronograma == null)
                return null;

            return _FMContexto.PagoPresOT_MFM.Where(x => x.CODCRONOGRAMA == codCronograma.Value && x.ESTADO == estado).ToList();
        }

        /// <summary>
        /// One beneficiary's payment row takes the state, stamped with the user; a missing row is ignored.
        /// </summary>
        public void ActualizarAsignarPagoOT(decimal codPrestacion, decimal codBeneficiarioOT, string estado, string usuario)
        {
            var pago = _FMContexto.PagoPresOT_MFM.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBENEFICIARIOOT == codBeneficiarioOT);
            if (pago != null)
            {
                pago.ESTADO = estado;
                pago.USUARIOMODIFICACION = usuario;
                pago.FECHAMODIFICACION = DateTime.Now;
                _FMContexto.SaveChanges();
            }
        }

        public void ActualizarAsignarPagoOT(string codCronogramaTexto, string estadoActual, string estadoNuevo)
        {
            decimal codCronograma = CodCronogramaExistente(codCronogramaTexto);
            foreach (var pago in _FMContexto.PagoPresOT_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == estadoActual).ToList())
            {
                pago.ESTADO = estadoNuevo;
                pago.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                pago.FECHAMODIFICACION = DateTime.Now;
            }
            _FMContexto.SaveChanges();
        }

        #endregion

        #region Pago de auxilios

        public List<PagoAuxilios_MFM> CargarParaAsignarPagoAuxiliosLista(string codCronogramaTexto)
        {
            return CargarPagoAuxiliosLista(codCronogramaTexto, "A");
        }

        public List<PagoAuxilios_MFM> CargarParaPagoAuxilioLista(string codCronogramaTexto)
        {
            return CargarPagoAuxiliosLista(codCronogramaTexto, "P");
        }

        private List<PagoAuxilios_MFM> CargarPagoAuxiliosLista(string codCronogramaTexto, string estado)
        {
            decimal? codCronograma = CodCronograma(codCronogramaTexto);
            if (codCronograma == null)
                return null;

            return _FMContexto.PagoAuxilios_MFM.Where(x => x.CODCRONOGRAMA == codCronograma.Value && x.ESTADO == estado).ToList();
        }

        /// <summary>
        /// Keeps the row that the entity returned on assigning the aid (AuxiliosPrc.AsignarPagoAuxilios, state P): the
        /// schedule's row of that benefit and beneficiary takes its values, keeping its creation stamp; added if missing.
        /// </summary>
        public void ActualizarPagoAuxilios(PagoAuxilios_MFM pagoAuxilios)
        {
            var pago = _FMContexto.PagoAuxilios_MFM.FirstOrDefault(x => x.CODPRESTACION == pagoAuxilios.CODPRESTACION && x.CODAUXILIOBENEFICIARIO == pagoAuxilios.CODAUXILIOBENEFICIARIO);
            if (pago == null)
            {
                _FMContexto.PagoAuxilios_MFM.Add(pagoAuxilios);
            }
            else
            {
                pago.CODENTIDAD = pagoAuxilios.CODENTIDAD;
                pago.CODEMPLEADO = pagoAuxilios.CODEMPLEADO;
                pago.EMPLEADO = pagoAuxilios.EMPLEADO;
                pago.BENEFICIARIO = pagoAuxilios.BENEFICIARIO;
                pago.VALOR = pagoAuxilios.VALOR;
                pago.ESTADO = pagoAuxilios.ESTADO;
                pago.USUARIOMODIFICACION = pagoAuxilios.USUARIOMODIFICACION;
                pago.FECHAMODIFICACION = pagoAuxilios.FECHAMODIFICACION;
            }
            _FMContexto.SaveChanges();
        }

        public void ActualizarAsignarPagoAuxilios(string codCronogramaTexto, string estadoActual, string estadoNuevo, string usuario)
        {
            decimal codCronograma = CodCronogramaExistente(codCronogramaTexto);
            foreach (var pago in _FMContexto.PagoAuxilios_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == estadoActual).ToList())
            {
                pago.ESTADO = estadoNuevo;
                pago.USUARIOMODIFICACION = usuario;
                pago.FECHAMODIFICACION = DateTime.Now;
            }
            _FMContexto.SaveChanges();
        }

        #endregion
    }
}
