using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.AH
{
    public class MenuBD: BaseBD
    {
        private readonly AHContexto _contexto;

        public MenuBD(Motor motor) : base(motor)
        {
            _contexto = motor.AHContexto;
        }
        /// <summary>
        /// Función que se encarga de obtener la lista de los menus a mostrar por roles - habil
        /// </summary>
        /// <param name="rolMenuLista"></param>
        /// <returns></returns>
        public async Task<List<Menu_MH>> SeleccionarLista(List<RolMenu_MH> rolMenuLista)
        {
            // A null or empty role list returns every active menu. Otherwise only active menus
            // whose CODMENU appears in the list are returned, and a menu repeated in the list
            // still comes back once.
            return await _contexto.Menu_MH
                .Where(x => x.ACTIVO == "S" 
                    && (rolMenuLista == null ||
                        !rolMenuLista.Any() ||
                        rolMenuLista.Select(y => y.CODMENU).Contains(x.CODMENU)))
                .ToListAsync();

        }
    }
}
