using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// Reprocesamiento de pagos de cesantías (cronogramas de tipo Cesantias): los pagos del cronograma están
    /// en PAGOPRESTACION_TFM y la prestación en PrestacionEconomica_MPE. El detalle del reproceso
    /// (REPROCESOCRONOGRAMADET) guarda lo que devolvió el banco para cada fila.
    /// </summary>
    public class ReprocesoCesantiasBD : ReprocesoBD
    {
        public ReprocesoCesantiasBD(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Pagos del cronograma que el archivo del banco puede confirmar o rechazar.
        /// </summary>
        public async Task<List<ReprocesoPagoItem>> ListarReprocesoPagoAsync(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            var pagos = await _FMContexto.PagoPrestacion_MFM.Where(x => x.CODCRONOGRAMA == cronograma.CODCRONOGRAMA).ToListAsync();
            var codigos = pagos.Select(x => x.CODPRESTACIONECONOMICA).ToList();
            var prestaciones = await _PEContexto.PrestacionEconomica_MPE.Where(x => codigos.Contains(x.CODPRESTACIONECONOMICA)).ToListAsync();

            return pagos.Select(x => new ReprocesoPagoItem
            {
                CodPrestacion = x.CODPRESTACIONECONOMICA,
                CodEmpleado = prestaciones.FirstOrDefault(p => p.CODPRESTACIONECONOMICA == x.CODPRESTACIONECONOMICA)?.CODEMPLEADO ?? 0,
                NumeroDocumento = x.NUMERODOCUMENTO,
                CodCronograma = x.CODCRONOGRAMA,
                CodEstadoPrestacion = prestaciones.FirstOrDefault(p => p.CODPRESTACIONECONOMICA == x.CODPRESTACIONECONOMICA)?.CODESTADOPRESTACION ?? 0,
                EstadoPrestacion = x.ESTADO,
                Valor = x.VALORPAGO,
                CodTipoPrestacion = x.CODTIPOPRESTACION
            }).ToList();
        }

        /// <summary>
        /// Filas del reproceso del cronograma, con el beneficiario de cada una.
        /// </summary>
        public async Task<List<ReprocesoItem>> ConsultarReproceso(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            var reproceso = obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
            var detalles = await _FMContexto.ReprocesoCronogramaDet_MFM.Where(x => x.CODREPROCESOCRONOGRAMA == reproceso.CODREPROCESOCRONOGRAMA).ToListAsync();
            return detalles.Select(x => CrearItem(x, reproceso, filtro.CodCronogramaTexto)).ToList();
        }

        public ReprocesoItem obtenerReprocesoItem(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var reproceso = obtenerReproceso(detalle.CODREPROCESOCRONOGRAMA);
            var item = CrearItem(detalle, reproceso, null);
            var prestacion = Seleccionar(detalle.CODPRESTACION);
            item.Email = prestacion?.EMAIL;
            item.NumeroRadicado = prestacion?.NUMEROSOLICITUD;
            item.FechaRadicado = prestacion?.FECHASOLICITUD;
            item.GenericoPrestacion = "Cesantías";
            item.PrestacionPrincipal = prestacion == null ? "" : _FMContexto.TipoPrestacion_MPE.Where(x => x.CODTIPOPRESTACION == prestacion.CODTIPOPRESTACION).Select(x => x.TIPOPRESTACION).FirstOrDefault();
            return item;
        }

        public AuxilioBeneficiario_M CargaBeneficiario(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var prestacion = Seleccionar(detalle.CODPRESTACION);
            return new AuxilioBeneficiario_M
            {
                CodReprocesoDet = detalle.CODREPROCESOCRONOGRAMADET,
                CodPrestacion = detalle.CODPRESTACION,
                CodAuxilioBeneficiario = detalle.CODBENEFICIARIO,
                NumDocumento = detalle.NUMERODOCUMENTO,
                NumeroDocumentoOriginal = detalle.NUMERODOCUMENTO,
                CodBanco = detalle.CODBANCO,
                NumeroCuenta = detalle.NUMEROCUENTA,
                CodCuentaTipo = detalle.TIPOCUENTA?.ToString(),
                NombreCompleto = prestacion?.SOLICITANTE,
                CodEntidad = prestacion?.CODENTIDAD ?? 0
            };
        }

        /// <summary>
        /// Guarda en el detalle los datos de pago corregidos (banco, cuenta y tipo de cuenta).
        /// </summary>
        public void actualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            var detalle = obtenerReprocesoDet(modelo.CodReprocesoDet);
            ActualizarDetalle(detalle, modelo);
        }

        /// <summary>
        /// Deja la prestación rechazada lista para un nuevo cronograma (estado 40, el que Reversar da a las prestaciones por pagar).
        /// </summary>
        public void AprobarParaPago(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var prestacion = Seleccionar(detalle.CODPRESTACION);
            prestacion.CODESTADOPRESTACION = 40;
            prestacion.FECHAESTADO = DateTime.Now;
            _PEContexto.SaveChanges();
        }

        /// <summary>
        /// Mueve el pago de la prestación al cronograma dado con el estado dado.
        /// </summary>
        public void ActualizarAsignarPago(decimal codPrestacion, decimal codBeneficiario, decimal codCronograma, string estado)
        {
            var pago = _FMContexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacion);
            if (pago == null)
                return;
            pago.CODCRONOGRAMA = codCronograma;
            pago.ESTADO = estado;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Respuesta del banco sobre la prestación: fecha de pago y causa de rechazo.
        /// </summary>
        public void ActualizarDatosPrestacion(ReprocesoItem item)
        {
            var prestacion = Seleccionar(item.Prestacion.CodPrestacion);
            prestacion.FECHAPAGO = item.FechaPago;
            prestacion.RESPUESTAPAGO = item.Estado == "E" ? item.CausaRechazo : item.Estado;
            _PEContexto.SaveChanges();
        }

        /// <summary>
        /// Estado de la prestación (solo en la primera fila de cada prestación), paso del trámite y estado del pago
        /// (estadoPresAux 2: pagado "C", otro: rechazado "R").
        /// </summary>
        public void ActualizarEstadoPrestacion(ReprocesoPagoItem pagoItem, decimal estadoPres, decimal estadoPresAux,
            decimal estadoProceso, string observacion, bool successExist)
        {
            var prestacion = Seleccionar(pagoItem.CodPrestacion);
            if (successExist)
            {
                prestacion.CODESTADOPRESTACION = estadoPres;
                prestacion.CODPRESTACIONESTADOTRAMITE = estadoProceso;
                prestacion.FECHAESTADO = DateTime.Now;
                if (observacion != null)
                    prestacion.OBSERVACIONES = observacion;
                _PEContexto.SaveChanges();
            }

            var pago = _FMContexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == pagoItem.CodPrestacion);
            if (pago != null)
            {
                pago.ESTADO = estadoPresAux == 2 ? "C" : "R";
                _FMContexto.SaveChanges();
            }
        }




        private ReprocesoItem CrearItem(ReprocesoCronogramaDet_MFM detalle, ReprocesoCronograma_MFM reproceso, string codCronogramaTexto)
            => CrearReprocesoItem(detalle, reproceso, codCronogramaTexto, CargaBeneficiario(detalle.CODREPROCESOCRONOGRAMADET));
    }
}
