/*
 * Empty WPF Application subclass; Program.Main creates it and runs the main window on it.
 */
using System.Windows;

namespace Privilge.App
{
    public class App : Application
    {
    }
}
