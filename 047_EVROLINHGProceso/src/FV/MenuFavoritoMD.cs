namespace EVROLIN.FV.MD
{
    /// <summary>
    /// Un favorito del menú del usuario (servicio 3 de FavoritoPrc): la opción CODMENUWEB con el nombre MENUFAVORITO.
    /// </summary>
    public class MenuFavoritoMD
    {
        public string USUARIO { get; set; }
        public string CODMENUWEB { get; set; }
        public string MENUFAVORITO { get; set; }
    }
}
