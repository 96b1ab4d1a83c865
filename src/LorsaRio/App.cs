/*
 * Forms application whose constructor makes MainPage the start page.
 */
using Xamarin.Forms;

namespace LorsaRio
{
    public class App : Application
    {
        public App()
        {
            MainPage = new MainPage();
        }
    }
}
