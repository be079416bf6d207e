// Stand-in for the terminal's EmBlockMag library (the user's own blocks): the dialog that adds
// codes to a user block (AddBlockForm), the dialog that picks securities by hand
// (ImportByManual), the block categories and the condition-stock block description. User blocks
// are kept in userblocks.json in the user's folder.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EmAppBase;
using Newtonsoft.Json;

namespace EmBlockMag.Comm
{
    public enum BlockTreeListCategory
    {
        ShangHai, SHANGHAI_A_STOCK, SHENZHEN_A_STOCK, GEM_STOCK, SHENZHEN_QUASH, Index, Bond, BondOption,
        Fund, FuTrue, NewThreeBoard, BankFinancial, BrokerageFinancial, InsuranceFinancial, SunshinePrivate,
        TrustFinancial, Block
    }

    /// <summary>A block whose members are the result of a browser template's filter.</summary>
    public class DataBrowserTempletDataClass
    {
        public string expression { get; set; }
        public int blockType { get; set; }
        public int browserType { get; set; }
        public string templetId { get; set; }
        public string templetName { get; set; }
        public string templetUrl { get; set; }
        public string templetDesc { get; set; }
    }

    /// <summary>A user block as kept in the user's folder.</summary>
    public class UserBlock
    {
        public string Name { get; set; }
        public List<string> Codes { get; set; }
        public DataBrowserTempletDataClass Condition { get; set; }

        private static string FilePath { get { return Path.Combine(Authentication.UserInfoDir, "userblocks.json"); } }

        public static List<UserBlock> ReadAll()
        {
            if (!File.Exists(FilePath)) return new List<UserBlock>();
            return JsonConvert.DeserializeObject<List<UserBlock>>(File.ReadAllText(FilePath)) ?? new List<UserBlock>();
        }

        public static void WriteAll(List<UserBlock> blocks)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(blocks));
        }

        /// <summary>Adds the codes it lacks (and the condition, when given) to the block of the name, made when missing.</summary>
        public static void Add(string name, IEnumerable<string> codes, DataBrowserTempletDataClass condition)
        {
            var blocks = ReadAll();
            var block = blocks.FirstOrDefault(b => b.Name == name);
            bool made = block == null;
            if (made)
            {
                block = new UserBlock { Name = name, Codes = new List<string>() };
                blocks.Add(block);
            }
            if (condition != null) block.Condition = condition;
            foreach (string code in codes ?? new List<string>())
                if (!block.Codes.Contains(code)) block.Codes.Add(code);
            WriteAll(blocks);
            // The terminal's block service tells the pages: a block made changes the block tree, codes added its members.
            var service = ServiceHelper.GetService<EmBlockService.IBlockService>() as EmBlockService.LocalBlockService;
            if (made) service?.RaiseBlockTreeUpdated(name, "", "");
            else service?.RaiseBlockElementUpdated(name, block.Codes, new List<string>());
        }
    }
}

namespace EmBlockMag.BlockDetails
{
    using EmBlockMag.Comm;

    /// <summary>Adds LstAddCodes (or a condition-stock block) to a user block the user names or picks.</summary>
    public class AddBlockForm : EMBaseForm
    {
        private readonly ComboBox blockName = new ComboBox { Left = 12, Top = 16, Width = 260 };
        private readonly DataBrowserTempletDataClass condition;

        public List<string> LstAddCodes { get; set; }
        public bool IsAddConditionStock { get; set; }

        public AddBlockForm() : this("添加到板块", null)
        {
        }

        public AddBlockForm(string title, DataBrowserTempletDataClass condition)
        {
            this.condition = condition;
            Text = title;
            Style = EMBaseFormStyle.FixSize;
            ClientSize = new Size(290, 90);
            foreach (var block in UserBlock.ReadAll()) blockName.Items.Add(block.Name);
            if (condition != null) blockName.Text = condition.templetName;
            var ok = new Button { Text = "确定", Left = 116, Top = 54, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "取消", Left = 197, Top = 54, DialogResult = DialogResult.Cancel };
            ok.Click += Ok_Click;
            Controls.Add(blockName);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            string name = blockName.Text.Trim();
            if (name.Length == 0) { DialogResult = DialogResult.None; return; }
            UserBlock.Add(name, LstAddCodes, IsAddConditionStock ? condition : null);
        }
    }

    /// <summary>The settings of the security search inside the pick dialog.</summary>
    public class SecuShowParams
    {
        public string SearchType { get; set; }
    }

    /// <summary>The pick list: codes (or names) one per line; CurrentSectorView holds the data service's code, name,
    /// publish code, category code of each found in the categories LstBlockTreeListCategoryCodes names (any when none).</summary>
    public class ImportByManualControl : UserControl
    {
        private readonly TextBox codes = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public int MaxAddBlockElementCount { get; set; }
        public List<BlockTreeListCategory> LstBlockTreeListCategoryCodes { get; set; }
        public bool EmLoadAllCustomerBkTree { get; set; }
        public SecuShowParams SecuShowParams { get; } = new SecuShowParams();
        public DataView CurrentSectorView { get; private set; }

        public ImportByManualControl(List<string> selected)
        {
            EmLoadAllCustomerBkTree = true;
            Controls.Add(codes);
            if (selected != null) codes.Lines = selected.ToArray();
        }

        internal void Accept()
        {
            var table = new DataTable();
            table.Columns.Add("SECURITYCODE");
            table.Columns.Add("SECURITYNAME");
            table.Columns.Add("PUBLISHCODE");
            table.Columns.Add("CATEGORYCODE");
            foreach (string line in codes.Lines)
            {
                string code = line.Trim();
                if (code.Length == 0) continue;
                if (MaxAddBlockElementCount > 0 && table.Rows.Count >= MaxAddBlockElementCount) break;
                var found = DorsaTec.DataService.DataServer.Default.SearchSecurities(code)
                    .FirstOrDefault(s => LstBlockTreeListCategoryCodes == null || LstBlockTreeListCategoryCodes.Any(c => Holds(c, s)));
                if (found != null) table.Rows.Add(found.Code, found.Name, found.PublishCode, found.Category);
            }
            CurrentSectorView = table.DefaultView;
        }

        /// <summary>Whether the category its callers name holds the data set's security: the A-share ones by market and
        /// board (GEM: Shenzhen's 300 codes), SHENZHEN_QUASH the brokers.</summary>
        private static bool Holds(BlockTreeListCategory category, DorsaTec.DataService.SecurityInfo s)
        {
            switch (category)
            {
                case BlockTreeListCategory.SHANGHAI_A_STOCK: return s.Kind == "STOCK" && s.Code.EndsWith(".SH");
                case BlockTreeListCategory.SHENZHEN_A_STOCK: return s.Kind == "STOCK" && s.Code.EndsWith(".SZ") && !s.Code.StartsWith("300");
                case BlockTreeListCategory.GEM_STOCK: return s.Kind == "STOCK" && s.Code.EndsWith(".SZ") && s.Code.StartsWith("300");
                default: return category == BlockTreeListCategory.SHENZHEN_QUASH && s.Kind == "Broker";
            }
        }
    }

    public class ImportByManual : Form
    {
        public ImportByManualControl OImportByManualControl { get; private set; }

        public ImportByManual(List<string> selected)
        {
            ClientSize = new Size(300, 360);
            StartPosition = FormStartPosition.CenterParent;
            OImportByManualControl = new ImportByManualControl(selected) { Dock = DockStyle.Fill };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            var ok = new Button { Text = "确定", Left = 126, Top = 6, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "取消", Left = 210, Top = 6, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => OImportByManualControl.Accept();
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(OImportByManualControl);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
