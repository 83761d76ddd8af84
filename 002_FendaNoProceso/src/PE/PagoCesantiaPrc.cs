/*
 * Handles PagoCesantia records by passing reads, filtered searches, inserts, updates and deletes
 * to a PagoCesantiaBD built from the shared Motor. Logic of its own sits in two places. Loading
 * for editing wraps a fetched record and marks it as mode "U". Saving uses the key value to choose
 * between inserting and editing.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Modelo.PE;

namespace FendaNo.Proceso.PE
{
    public class PagoCesantiaPrc : BasePrc
    {
        private readonly PagoCesantiaBD _pagoCesantiaBD;
        public PagoCesantiaPrc(Motor motor) : base(motor)
        {
            _pagoCesantiaBD = new PagoCesantiaBD(motor);
        }

        public async Task<PagoCesantia_MCL?> SeleccionarPagoCesantiaAsync(decimal codPagoCesantia)
        {
            return await _pagoCesantiaBD.SeleccionarPagoCesantiaAsync(codPagoCesantia);
        }

        public async Task<List<PagoCesantia_MCL>> SeleccionarPagoCesantiaLista(decimal codEmpleado, decimal codTipoValorCesantia)
        {
            return await _pagoCesantiaBD.SeleccionarPagoCesantiaLista(codEmpleado, codTipoValorCesantia);
        }

        public async Task<PagoCesantiaEditar> CargarPagoCesantia(decimal codPagoCesantia)
        {
            PagoCesantiaEditar pagoCesantiaEditar = new();

            pagoCesantiaEditar.PagoCesantia = await SeleccionarPagoCesantiaAsync(codPagoCesantia);
            // The mode is set whether or not a record was found, so PagoCesantia may be null in
            // the returned wrapper.
            pagoCesantiaEditar.Modo = "U";

            return pagoCesantiaEditar;
        }

        public async Task<List<PagoCesantiaFiltroItem>?> CargarFiltro(PagoCesantiaFiltro filtro)
        {
            return await _pagoCesantiaBD.CargarFiltro(filtro);
        }

        public async Task GuardarPagoCesantia(PagoCesantia_MCL pagoCesantia)
        {                
            // A key of 0 marks a record not yet stored, so it is inserted; any other value, such
            // as 15, is treated as an existing row and edited.
            if (pagoCesantia.CODPAGOCESANTIA == 0)
                await _pagoCesantiaBD.Insertar(pagoCesantia);
            else
                await _pagoCesantiaBD.Editar(pagoCesantia);
        }

        public async Task EliminarPagoCesantia(decimal codPagoCesantia)
        {
            await _pagoCesantiaBD.Eliminar(codPagoCesantia);
        }
    }
}
