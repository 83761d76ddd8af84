/*
 * Builds a two-level navigation menu from the menu rows MenuBD returns for the given role-menu
 * list. Rows flagged ESPADRE "S" become groups, and rows whose CODMENUPADRE equals a group's
 * CODMENU become its entries, both sorted by ORDEN then NOMBRE.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Modelo.AH;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.AH
{
    public class MenuPrc : BasePrc
    {
        private readonly MenuBD _menuBD;

        public MenuPrc(Motor motor) : base(motor)
        {
            _menuBD = new MenuBD(motor);
        }

        public async Task<List<MenuPadre>> SeleccionarLista(List<RolMenu_MH> rolMenuLista)
        {
            List<Menu_MH> menuLista = await _menuBD.SeleccionarLista(rolMenuLista);

            var menuPadreLista = menuLista.Where(x => x.ESPADRE == "S").OrderBy(x => x.ORDEN).ThenBy(x => x.NOMBRE);
            List<MenuPadre> menuViewLista = new List<MenuPadre>();
            foreach (var menuPadre in menuPadreLista)
            {
                var menuView = new MenuPadre();
                // Nombre is a key with line-break tags and every space removed, so "Datos<br
                // />Personales" becomes "DatosPersonales"; NombreMostrar keeps the original markup
                // for display.
                menuView.Nombre = menuPadre.NOMBRE.Replace("<br />", " ").Replace("<br/>", " ").Replace(" ", "");
                menuView.NombreMostrar = menuPadre.NOMBRE;
                menuView.Icono = menuPadre.ICONO;
                menuView.Mostrar = true;
                menuView.MenuLista = new List<Menu>();

                // A row whose parent is not among the returned groups never appears in the result.
                var menuHijoLista = menuLista.Where(x => x.CODMENUPADRE == menuPadre.CODMENU).OrderBy(x => x.ORDEN).ThenBy(x => x.NOMBRE);
                foreach (var menuHijo in menuHijoLista)
                {
                    menuView.MenuLista.Add(new Menu
                    {
                        Nombre = menuHijo.NOMBRE,
                        Area = menuHijo.AREA ?? "",
                        Controller = menuHijo.CONTROLADOR ?? "",
                        Action = menuHijo.ACCION ?? "",
                        Mostrar = true
                    });
                }

                menuViewLista.Add(menuView);
            }

            return menuViewLista;
        }
    }
}
