using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// Asks the user in a window for a PostgreSQL server and a database on it. Before the window
    /// closes, the database is checked against the kinds asked for: the program's own (H2N3) is
    /// created and built when missing, a side tracker's must hold that tracker's tables. The
    /// postgres button offers PostgreSQL's download page, the file button the database server's
    /// log files.
    /// </summary>
    public class DatabaseDialogService : IDatabaseDialogService
    {
        public DatabaseDialogResult ShowDialog(ServerConnection serverConnection, DatabaseTypes databaseTypes, string databaseName, bool showPostgresButton, bool showFileButton, Window owner = null)
        {
            // Without a connection, the dialog starts from a local server on the default
            // PostgreSQL port.
            var connection = serverConnection ?? new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Password = "" };
            var panel = new StackPanel { Margin = new Thickness(10) };
            TextBox Field(string label, string value)
            {
                panel.Children.Add(new TextBlock { Text = label });
                var box = new TextBox { Text = value, Margin = new Thickness(0, 0, 0, 6) };
                panel.Children.Add(box);
                return box;
            }
            var host = Field("Host", connection.Host);
            var port = Field("Port", connection.Port.ToString());
            var user = Field("User", connection.User);
            panel.Children.Add(new TextBlock { Text = "Password" });
            var password = new PasswordBox { Password = connection.Password ?? "", Margin = new Thickness(0, 0, 0, 6) };
            panel.Children.Add(password);
            var database = Field("Database (" + databaseTypes + ")", databaseName);

            var window = new Window { Title = "PostgreSQL server", Content = panel, SizeToContent = SizeToContent.WidthAndHeight, MinWidth = 300, Owner = owner, WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner };
            DatabaseDialogResult result = null;
            var ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(0, 6, 0, 0) };
            // The window stays open until every check passes. Any exception is shown and the user
            // can edit and retry. result is set only on success.
            ok.Click += async (s, e) =>
            {
                var chosen = new ServerConnection { Host = host.Text, User = user.Text, Password = password.Password };
                try
                {
                    // A port that is not a number throws here and is reported like any other
                    // failure.
                    chosen.Port = int.Parse(port.Text);
                    // Listing databases serves as the connection and login test. The list itself
                    // is not used.
                    PgDatabaseHelper.GetAllDatabases(chosen);
                    // When H2N3 is among the requested kinds, the side tracker check is skipped.
                    // Otherwise a null SideTrackerService.Value counts as the wrong kind of
                    // database.
                    if (databaseTypes.HasFlag(DatabaseTypes.H2N3))
                        await DatabaseLoader.CreateDatabaseIfNotExists(database.Text, chosen, null);
                    else if (new ConfigAutoImport { SideDatabaseName = database.Text, SideServerConnection = chosen }.SideTrackerService.Value == null)
                        throw new InvalidOperationException($"{database.Text} is not a {databaseTypes} database");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(window, ex.Message, window.Title);
                    return;
                }
                result = new DatabaseDialogResult { ServerConnection = chosen, DatabaseName = database.Text };
                window.DialogResult = true;
            };
            panel.Children.Add(ok);
            if (showPostgresButton)
                panel.Children.Add(OpenButton("Download PostgreSQL...", "https://www.postgresql.org/download/windows/"));
            if (showFileButton)
                panel.Children.Add(OpenButton("Database server log files...", Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "logs")).FullName));
            panel.Children.Add(new Button { Content = "Cancel", IsCancel = true, Margin = new Thickness(0, 6, 0, 0) });

            // Cancel or closing the window gives null.
            return window.ShowDialog() == true ? result : null;
        }

        private static Button OpenButton(string content, string target)
        {
            var button = new Button { Content = content, Margin = new Thickness(0, 6, 0, 0) };
            // UseShellExecute lets the link and the folder open with their default handlers.
            button.Click += (s, e) => Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
            return button;
        }
    }
}
