using System.Web;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Kept in session under VarSesion.Navegar and read by NavegarControl after a form action. Only
    /// the Especifico mode uses DireccionUrl.
    /// </summary>
    public class Navegar
    {
        /// <summary>
        /// Modo de navegación
        /// </summary>
        private enumModoNavegar iModo;

        /// <summary>
        /// Adress URL
        /// </summary>
        private string sUrl = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Modo">Modo de navegación enumModoNavegar</param>
        /// <param name="DireccionUrl">Adress URL</param>
        public Navegar(enumModoNavegar Modo, string DireccionUrl)
        {
            this.iModo = Modo;
            this.sUrl = DireccionUrl;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="Modo">Modo de navegación enumModoNavegar</param>
        public Navegar(enumModoNavegar Modo)
        {
            //Modo
            this.iModo = Modo;
        }

        /// <summary>
        /// Propiedad de enumModoNavegar
        /// </summary>
        public enumModoNavegar Modo
        {
            get { return iModo; }
        }

        /// <summary>
        /// Adress URL de modo de NavegarControl.Especifico
        /// </summary>
        public string DireccionUrl
        {
            get { return sUrl; }
            set { sUrl = value; }
        }

    }
}
