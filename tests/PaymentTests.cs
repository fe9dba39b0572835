/*
 * Checks the payment window's packages and both outcomes of a purchase. Player.Play runs the host
 * as a separate process, where purchases come back unpaid. PlayPaid instead loads the host into
 * this test process through ProgramContext, sets PurchasesSucceed on the UnityEngine purchasing
 * type to true, and calls Host.Program.Main with the commands as standard input. The setting lives
 * only in that context's copy of the assembly, and the context is unloaded after the run.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

/// <summary>
/// Buying diamonds: the data file's packages in the payment window; the billing stand-in answers
/// unpaid unless a test sets it, here only inside this test's own run of the program.
/// </summary>
public class PaymentTests
{
    [Fact]
    public void ThePackagesShowAndAnUnpaidPurchaseAddsNoDiamonds()
    {
        string screen = Player.Play("click GUIActionBar.OnClickPayment", "show", "click GUIPaymentItem#1.OnClickPurchase", "show");

        string window = StartTests.Window(screen, "GUIPayment");
        Assert.Contains("labelName: Handful of diamonds\n  labelAmount: 50 Diamonds", window);
        Assert.Contains("labelName: Sack of diamonds\n  labelAmount: 330 Diamonds\n  labelPrice: $0.01\n  labelDiscount: +10%", window);

        // Only the output after the last header is searched, so the payment window from the first
        // show does not count.
        string after = screen.Substring(screen.LastIndexOf("== windows"));
        Assert.Contains("labelDescription: The purchase did not go through.", StartTests.Window(after, "GUIError"));
        // Still 20 diamonds: the unpaid purchase added none.
        Assert.Contains("labelCoins: 20", StartTests.Window(after, "GUIActionBar"));
        Assert.DoesNotContain("[GUIPayment]", after);
    }

    [Fact]
    public void APaidPurchaseBringsItsDiamondsThroughTheServer()
    {
        string screen = PlayPaid("click GUIActionBar.OnClickPayment", "click GUIPaymentItem#1.OnClickPurchase", "show");

        // 350 is a new farm's 20 diamonds plus the 330 of the package bought.
        Assert.Contains("labelCoins: 350", StartTests.Window(screen, "GUIActionBar"));
        Assert.DoesNotContain("[GUIError]", screen);
        Assert.DoesNotContain("[GUIPaymentLoading]", screen);
    }

    [Fact]
    public void APaymentDuringThePaymentBonusLetsThePlayerChooseABuildingAsAGift()
    {
        string screen = PlayPaid("click GUIActionBar.OnClickPayment", "click GUIPaymentItem#1.OnClickPurchase", "show",
            "click GUIPaymentSelectables.OnToggle", "click GUIPaymentSelectables.OnClickChoose", "show", "tap giftPrefab(Clone)", "show");

        string[] shows = screen.Split("== windows");
        string choice = StartTests.Window(shows[1], "GUIPaymentSelectables");
        Assert.Contains("Icon_b_60", choice);
        Assert.Contains("Icon_b_31", choice);
        Assert.Contains("BuildingGift", shows[2]);
        // The placed decoration has type 60, matching the Icon_b_60 choice, and takes the gift's
        // place.
        Assert.Contains("BuildingDecoration  id=1014 type=60 \"flowerbed\"", shows[3]);
        Assert.DoesNotContain("BuildingGift", shows[3]);
    }

    /// <summary>
    /// Runs the program in this process, in a load context of its own (its own engine, game and
    /// server), with the billing stand-in set to paid before the start.
    /// </summary>
    private static string PlayPaid(params string[] commands)
    {
        string bin = Path.GetDirectoryName(typeof(Host.Program).Assembly.Location);
        // A new data folder for each run keeps the device's saved state apart from other runs;
        // finally deletes it.
        string device = Path.Combine(Path.GetTempPath(), "farm-game-test-" + Guid.NewGuid());
        ProgramContext program = new ProgramContext(bin);
        // Console streams are process-wide, so the test's own streams are kept and restored in
        // finally, even if Main throws.
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        TextWriter error = Console.Error;
        StringWriter screen = new StringWriter();
        try
        {
            // Setting the property on the type from this context's UnityEngine changes only that
            // copy; the default context's copy keeps its own value.
            program.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Purchasing.UnityPurchasing")
                .GetProperty("PurchasesSucceed").SetValue(null, true);
            // The commands become standard input, one per line, and the end of the text ends the
            // input.
            Console.SetIn(new StringReader(string.Join("\n", commands)));
            Console.SetOut(screen);
            Console.SetError(TextWriter.Null);
            program.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Host.Program")
                .GetMethod("Main").Invoke(null, new object[] { new[] { "--data", device } });
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
            Console.SetError(error);
            // Unload drops this run's assemblies together with their static state; this works only
            // because the context was created collectible.
            program.Unload();
            Directory.Delete(device, true);
        }
        return screen.ToString();
    }

    /// <summary>Loads the program's assemblies from the test's folder anew, apart from the test's own.</summary>
    private sealed class ProgramContext : AssemblyLoadContext
    {
        private readonly string folder;

        public ProgramContext(string folder) : base(true)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Resolves a name to the DLL of the same name in the folder. Returning null leaves other
        /// assemblies, such as the framework's, to the default context.
        /// </summary>
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(folder, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
