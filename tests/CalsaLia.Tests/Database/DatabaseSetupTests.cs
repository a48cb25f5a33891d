using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Common;
using Npgsql;
using Xunit;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.Database;

namespace CalsaLia.Tests.Database
{
	[Collection("CurrentDirectory")]
	public class DatabaseSetupTests : IDisposable
	{
		readonly string _cwd = Environment.CurrentDirectory;
		readonly string _dir = Directory.CreateTempSubdirectory().FullName;
		readonly ServerConnection _server;
		/// <summary>
		/// CALSALIA_TEST_PG overrides the local default. The string ends in ";" so "Database=..."
		/// can be appended to it.
		/// </summary>
		readonly string _connectionString = Environment.GetEnvironmentVariable("CALSALIA_TEST_PG") ?? "Server=127.0.0.1;Port=54329;User ID=postgres;Password=;";

		public DatabaseSetupTests()
		{
			Environment.CurrentDirectory = _dir;
			var cs = new NpgsqlConnectionStringBuilder(_connectionString);
			// A missing password becomes "".
			_server = new ServerConnection { Host = cs.Host, Port = cs.Port, User = cs.Username, Password = cs.Password ?? "" };
		}

		public void Dispose()
		{
			new ConfigDbServer().Save();
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_dir, true);
		}

		[Fact]
		public async Task CustomServerWithANewOrAnEmptyDatabaseIsBuiltAndKeptAtTheNextStart()
		{
			// The "N" format gives hex digits without hyphens, so the names work unquoted in
			// CREATE DATABASE.
			string created = "calsalia_new_" + Guid.NewGuid().ToString("N"), empty = "calsalia_empty_" + Guid.NewGuid().ToString("N");
			using (var connection = new NpgsqlConnection(_connectionString + "Database=postgres;"))
			using (var command = new NpgsqlCommand($"CREATE DATABASE {empty}", connection))
			{
				connection.Open();
				command.ExecuteNonQuery();
			}
			try
			{
				// One database does not exist yet and the other exists with nothing in it; both
				// must be built and remembered.
				foreach (var name in new[] { created, empty })
				{
					await DatabaseLoader.CreateDatabaseIfNotExists(name, _server, null);
					ConfigDbServer.I.SetCustomServer(_server, name).Save();
					ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
					DatabaseService.UpdateDatabase();

					// A new ConfigDbServer loaded from the file stands for the next start of the
					// program.
					Assert.True(new ConfigDbServer().Load().IsUsingCustomServer);
					Assert.Equal(name, new ConfigDbServer().Load().DatabaseName);
					Assert.True(DatabaseService.TryConnect() && DatabaseService.VerifyDatabase());
				}
			}
			finally
			{
				PgDatabaseHelper.DropDatabase(_server, created);
				PgDatabaseHelper.DropDatabase(_server, empty);
			}
		}

		[Fact]
		public void EmptyDatabaseChosenOnTheDatabasesScreenIsBuiltBeforeTheSwitchAndKeptAtTheNextStart()
		{
			var empty = "calsalia_custom_" + Guid.NewGuid().ToString("N");
			using (var postgres = NpgsqlDataSource.Create(_connectionString + "Database=postgres;"))
				postgres.CreateCommand($"CREATE DATABASE {empty}").ExecuteNonQuery();
			try
			{
				ConfigDbServer.I.CustomServerDatabaseName = empty;
				Assert.Equal(empty, new ConfigDatabasesViewModel().CustomServerDatabaseName);

				// The screen's server dialog is WPF: from the build after its OK, through the switch's save, to the start's check.
				DatabaseService.BuildDatabase(_server, empty);
				ConfigDbServer.I.SetCustomServer(_server, empty).Save();
				Assert.True(DatabaseService.TryConnect() && DatabaseService.VerifyDatabase());
			}
			finally
			{
				PgDatabaseHelper.DropDatabase(_server, empty);
			}
		}

		[Fact]
		public void DatabasesScreenCreatesADatabaseOnTheServerWhenItsNameIsEntered()
		{
			var name = "calsalia_screen_" + Guid.NewGuid().ToString("N");
			// The screen lists and creates databases on the bundled connection, so that connection
			// points at the test server.
			ConfigDbServer.I.BundledServerConnection = _server;
			var screen = new ConfigDatabasesViewModel();
			screen.Databases = new ObservableCollection<DatabaseViewModel>(screen.GetDatabases());

			screen.CreateDatabaseCommand.Execute(null);
			var row = screen.SelectedDatabase;
			row.Name = name;
			// Entering the name alone does not create the database.
			Assert.False(PgDatabaseHelper.DatabaseExists(name, _server));
			// Leaving edit mode is what creates and builds the database.
			row.IsInEditMode = false;
			try
			{
				Assert.True(DatabaseService.IsBuilt(_server, name));
			}
			finally
			{
				PgDatabaseHelper.DropDatabase(_server, name);
			}
		}
	}
}
