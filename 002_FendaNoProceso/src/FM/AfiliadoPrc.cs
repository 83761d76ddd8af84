/*
 * Passes calls from the process layer straight to AfiliadoBD. Each method awaits the matching
 * data-layer call with the same arguments and returns its result unchanged, adding no validation
 * or mapping. The data-access object is built once per instance from the engine given to the
 * constructor.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class AfiliadoPrc : BasePrc
    {
        private readonly AfiliadoBD _AfiliadoBD;
        public AfiliadoPrc(Motor motor) : base(motor)
        {
            _AfiliadoBD = new AfiliadoBD(motor);
        }
        public async Task<List<AfiliadofiltroItem>> CargarFiltroAsync(AfiliadoViewModel filtro)
        {
            return await _AfiliadoBD.CargarFiltroAsync(filtro);
        }

        public async Task<Afiliado_M> CargarDetalleAfiliacion(string numDocumento, decimal codTipoDocumento)
        {
            return await _AfiliadoBD.CargarDetalleAfiliacion(numDocumento, codTipoDocumento);
        }
        public async Task<List<Afiliado_M>> CargarDetalleBeneficiarios(string numDocumento, decimal codTipoDocumento)
        {
            return await _AfiliadoBD.CargarDetalleBeneficiarios(numDocumento, codTipoDocumento);
        }
        public async Task<Afiliado_M> SeleccionarAfiliadoAsync(decimal codAfiliado)
        {
            return await _AfiliadoBD.SeleccionarAfiliadoAsync(codAfiliado);
        }
        /// <summary>
        /// filtro is passed on as a plain string, and how it is matched is decided inside
        /// AfiliadoBD.
        /// </summary>
        public async Task<List<Afiliado_M>> SeleccionarAfiliadosAsync(string filtro)
        {
            return await _AfiliadoBD.SeleccionarAfiliadosAsync(filtro);
        }
    }

}
