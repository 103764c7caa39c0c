/*
 * Drives the admin pages and user registration of a running site over HTTP through Site. Its
 * cookie-keeping client does not follow redirects, so many checks read the Location header instead
 * of the next page. Results are read back directly from the site's database with Site.Scalar or Q.
 * Each test gets its own random name prefix. Most tests follow one cycle: log in, add through a
 * posted-back form, check the stored row, edit it, check the listing, then delete by a checkbox
 * post and by a single-id GET, and assert that none of the test's rows remain.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace Tests.Web
{
    /// <summary>The admin and registration pages, over HTTP against the started site.</summary>
    public class SiteTests
    {
        /// <summary>
        /// This is the value the PassWord column is expected to hold after an admin or a user is
        /// saved with password pw.
        /// </summary>
        const string PwMd5 = "8fe4c11451281c094a6578e6ddbf5eed"; // MD5("pw")
        readonly Site site = new Site();
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own prefix: n followed by
        /// eight hex digits of a new Guid. The rows a test creates are later found with LIKE on
        /// this prefix.
        /// </summary>
        readonly string name = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Puts value in place of {0} by plain text replacement. Callers pass only row IDs and the
        /// generated names.
        /// </summary>
        static string Q(string sql, string value) { return Site.Scalar(sql.Replace("{0}", value)); }

        /// <summary>
        /// Checks that a list page shows text and that its total label holds the table's current
        /// row count, for example 共12条 when the table has 12 rows.
        /// </summary>
        void AssertListed(string page, string table, string text)
        {
            string html = site.Get("/Admin/" + page);
            Assert.Contains(text, html);
            Assert.Contains("共" + Site.Scalar("select count(*) from " + table) + "条", html);
        }

        [Fact]
        public void LoginRefusesWrongInputLetsTheAdminInAndLogsOut()
        {
            // Before logging in, every admin page answers with a redirect to the login page.
            foreach (string page in new[] { "Index", "AdminManage", "PostsManage", "TagsManage", "LinksManage", "CommentsManage", "UserManage", "ThemeManage" })
            {
                site.Get("/Admin/" + page + ".aspx");
                Assert.Equal("/Admin/Login.aspx", site.Location);
            }
            // A wrong safecode, a wrong password and an empty safecode each come back with their
            // own error text on the login page.
            Assert.Contains("管理员或密码或安全码错误", site.PostBack("/Admin/Login.aspx", "admin_username", "admin", "admin_password", "admin123", "admin_safecode", "wrong", "btnLogin", "x"));
            Assert.Contains("管理员或密码错误", site.PostBack("/Admin/Login.aspx", "admin_username", "admin", "admin_password", "bad", "admin_safecode", "eblogkey", "btnLogin", "x"));
            Assert.Contains("安全码不能为空", site.PostBack("/Admin/Login.aspx", "admin_username", "admin", "admin_password", "admin123", "admin_safecode", "", "btnLogin", "x"));
            site.LogIn();
            // LogIn leaves the response to the login post in Last, and following its redirect must
            // succeed.
            site.Get(site.Location);
            Assert.Equal(HttpStatusCode.OK, site.Last.StatusCode);
            // action=quit ends the session, so Index redirects to the login page again.
            site.Get("/Admin/Login.aspx?action=quit");
            site.Get("/Admin/Index.aspx");
            Assert.Equal("/Admin/Login.aspx", site.Location);
        }

        [Fact]
        public void IndexShowsTheAdminLookedUpById()
        {
            string html = site.LogIn().Get("/Admin/Index.aspx");
            Assert.Contains("欢迎 管理员", html);
            // The page shows the logged-in admin's login name and role, here role 1.
            Assert.Contains("(admin, 角色 1)", html);
        }

        [Fact]
        public void AdminsAreAddedRefusedEditedAndDeleted()
        {
            site.LogIn();
            string[] ids = new string[3];
            for (int i = 0; i < 3; i++)
            {
                // Each save redirects to the list anchored at the new row's ID, which is read back
                // by its login name.
                site.PostBack("/Admin/AdminManage.aspx?action=add", "txtLoginName", name + i, "txtAdminName", "A", "txtPassWord", "pw", "selRole_ID", "1", "btnSave", "x");
                ids[i] = Q("select ID from Admin where LoginName='{0}'", name + i);
                Assert.Equal("/Admin/AdminManage.aspx#" + ids[i], site.Location);
            }
            Assert.Contains("登录名已经存在", site.PostBack("/Admin/AdminManage.aspx?action=add", "txtLoginName", name + 0, "txtAdminName", "A", "txtPassWord", "pw", "selRole_ID", "1", "btnSave", "x"));
            // The bare prefix is a new login name, so only the empty role causes the refusal here.
            Assert.Contains("请选择权限管理角色", site.PostBack("/Admin/AdminManage.aspx?action=add", "txtLoginName", name, "txtAdminName", "A", "txtPassWord", "pw", "selRole_ID", "", "btnSave", "x"));
            // Editing with an empty password field must keep the stored hash of pw, while the name
            // changes to B.
            site.PostBack("/Admin/AdminManage.aspx?action=edit&id=" + ids[0], "txtLoginName", name + 0, "txtAdminName", "B", "txtPassWord", "", "selRole_ID", "1", "btnSave", "x");
            Assert.Equal("B|" + PwMd5 + "|1", Q("select AdminName || '|' || PassWord || '|' || Role_ID from Admin where ID={0}", ids[0]));
            AssertListed("AdminManage.aspx", "Admin", name + 0);
            // Posting checkallid twice deletes both rows; the GET below deletes the third row by
            // id.
            site.Post("/Admin/AdminManage.aspx?action=del", "checkallid", ids[0], "checkallid", ids[1]);
            site.Get("/Admin/AdminManage.aspx?action=del&id=" + ids[2]);
            Assert.Equal("0", Q("select count(*) from Admin where LoginName like '{0}%'", name));
        }

        [Fact]
        public void PostsGetTagsAndCategoryAreEditedSetOnTopAndDeleted()
        {
            site.LogIn();
            // Category 1's post count is read first, so the increment after one add can be checked
            // whatever earlier tests left behind.
            int categoryCount = int.Parse(Site.Scalar("select Count from Terms where ID=1"));
            site.PostBack("/Admin/PostsManage.aspx?action=add", "txtTitle", name, "txtSummary", "s", "txtContent", "c", "txtTag", name + "a," + name + "b", "ddlType", "1", "btnSave", "x");
            string id = Q("select ID from Posts where Title='{0}'", name);
            Assert.Equal("/Admin/PostsManage.aspx#" + id, site.Location);
            // The Tag column holds the new tag terms' IDs, comma-joined in the order they were
            // typed.
            Assert.Equal(Q("select ID from Terms where Name='{0}a'", name) + "," + Q("select ID from Terms where Name='{0}b'", name), Q("select Tag from Posts where ID={0}", id));
            // The underscore matches exactly one character, so this finds just the a and b tags,
            // each new as Type 2 with Count 1.
            Assert.Equal("2", Q("select count(*) from Terms where Type=2 and Count=1 and Name like '{0}_'", name));
            Assert.Equal((categoryCount + 1).ToString(), Site.Scalar("select Count from Terms where ID=1"));
            Assert.Contains("Content不能为空", site.PostBack("/Admin/PostsManage.aspx?action=add", "txtTitle", name, "txtSummary", "s", "txtContent", "", "txtTag", "t", "ddlType", "1", "btnSave", "x"));

            site.Get("/Admin/PostsManage.aspx?action=settop&id=" + id);
            Assert.Equal("1", Q("select TopStatus from Posts where ID={0}", id));
            site.PostBack("/Admin/PostsManage.aspx?action=edit&id=" + id, "txtTitle", name + "x", "txtSummary", "s", "txtContent", "c2", "txtTag", name + "a", "ddlType", "1", "btnSave", "x");
            Assert.Equal(name + "x|c2", Q("select Title || '|' || Content from Posts where ID={0}", id));
            AssertListed("PostsManage.aspx", "Posts", name + "x");

            // a tag named as a category, twice; no category posted (empty list): saved, one new tag, no category
            Site.Scalar("insert into Terms (Name, Count, Type) values ('" + name + "c', 0, 1)");
            site.PostBack("/Admin/PostsManage.aspx?action=add", "txtTitle", name + "2", "txtSummary", "s", "txtContent", "c", "txtTag", name + "c," + name + "c", "btnSave", "x");
            string id2 = Q("select ID from Posts where Title='{0}'", name + "2");
            Assert.Equal(Q("select ID from Terms where Type=2 and Count=1 and Name='{0}c'", name) + "|0", Q("select Tag || '|' || TypeID from Posts where ID={0}", id2));
            // a post without category is put into one
            site.PostBack("/Admin/PostsManage.aspx?action=edit&id=" + id2, "txtTitle", name + "2", "txtSummary", "s", "txtContent", "c", "txtTag", name + "c", "ddlType", "1", "btnSave", "x");
            Assert.Equal("1", Q("select TypeID from Posts where ID={0}", id2));
            // The third post is saved with ddlType 0. It is removed by id below, so the final LIKE
            // count covers all three titles.
            site.PostBack("/Admin/PostsManage.aspx?action=add", "txtTitle", name + "3", "txtSummary", "s", "txtContent", "c", "txtTag", name + "a", "ddlType", "0", "btnSave", "x");
            site.Post("/Admin/PostsManage.aspx?action=del", "checkallid", id, "checkallid", id2);
            site.Get("/Admin/PostsManage.aspx?action=del&id=" + Q("select ID from Posts where Title='{0}'", name + "3"));
            Assert.Equal("0", Q("select count(*) from Posts where Title like '{0}%'", name));
        }

        [Fact]
        public void TagsArePagedAddedEditedAndDeleted()
        {
            site.LogIn();
            // Eleven tags ensure there is at least a second list page of ten.
            for (int i = 0; i < 11; i++)
                site.PostBack("/Admin/TagsManage.aspx", "txtName", name + i, "txtDescription", "d", "txtDisplayOrder", "5", "btnSave", "x");
            Assert.Contains("DisplayOrder必须输入数字整数", site.PostBack("/Admin/TagsManage.aspx", "txtName", name, "txtDescription", "d", "txtDisplayOrder", "five", "btnSave", "x"));
            int count = int.Parse(Site.Scalar("select count(*) from Terms where Type=2"));
            string page2 = site.Get("/Admin/TagsManage.aspx?page=2");
            // The page count is count/10 rounded up: with 23 tags, (23+9)/10 = 3, so the label
            // reads 共23条 2/3页.
            Assert.Contains("共" + count + "条 2/" + (count + 9) / 10 + "页", page2);
            // Counts the checkboxes on page 2 by splitting on their name attribute: 23 tags give
            // 10 and 14 tags give 4.
            Assert.Equal(Math.Min(10, count - 10), page2.Split(new[] { "name=\"checkallid\"" }, StringSplitOptions.None).Length - 1);
            string id = Q("select ID from Terms where Name='{0}0'", name);
            // Count and Createdate are set directly so the edit below can be shown to leave them
            // unchanged.
            Site.Scalar("update Terms set Count=3, Createdate='2020-01-02 00:00:00' where ID=" + id);
            site.PostBack("/Admin/TagsManage.aspx?action=edit&id=" + id, "txtName", name + "x", "txtDescription", "d2", "txtDisplayOrder", "7", "btnSave", "x");
            Assert.Equal("d2|7|3|2020-01-02", Q("select Description || '|' || DisplayOrder || '|' || Count || '|' || substr(Createdate, 1, 10) from Terms where Name='{0}x'", name));
            site.Post("/Admin/TagsManage.aspx?action=del", "checkallid", id, "checkallid", Q("select ID from Terms where Name='{0}1'", name));
            site.Get("/Admin/TagsManage.aspx?action=del&id=" + Q("select ID from Terms where Name='{0}2'", name));
            // The deleted tags are the renamed one from name0, name1 by checkbox and name2 by GET.
            // Of the eleven, name3 to name10 remain.
            Assert.Equal("8", Q("select count(*) from Terms where Name like '{0}%'", name));
        }

        [Fact]
        public void LinksAreAddedEditedAndDeleted()
        {
            site.LogIn();
            // Field names sit at even indexes and values at odd ones, so fields[7] below is the
            // Displayorder value.
            string[] fields = { "txtName", name, "txtHref", "${siteurl}about", "txtDescription", "d", "txtDisplayorder", "3", "chkStatus", "on", "btnSave", "x" };
            site.PostBack("/Admin/LinksManage.aspx", fields);
            site.PostBack("/Admin/LinksManage.aspx", fields);
            fields[7] = "three";
            Assert.Contains("Displayorder必须输入数字整数", site.PostBack("/Admin/LinksManage.aspx", fields));
            string id = Q("select min(ID) from Links where Name='{0}'", name);
            // The ${siteurl} placeholder is stored expanded to the site URL, so ${siteurl}about
            // becomes Url plus /about.
            Assert.Equal(Q("select Href from Links where ID={0}", id), Site.Url + "/about");
            // A ticked chkStatus gives Status 1, and with chkTarget absent, Target is _self.
            // Position is not posted and comes out as 2.
            Assert.Equal("1|2|_self", Q("select Status || '|' || Position || '|' || Target from Links where ID={0}", id));
            site.PostBack("/Admin/LinksManage.aspx?action=edit&id=" + id, "txtName", name, "txtHref", "h", "txtDescription", "d2", "txtDisplayorder", "4", "chkTarget", "on", "btnSave", "x");
            // The edit omits chkStatus and ticks chkTarget, which turns Status to 0 and Target to
            // _blank.
            Assert.Equal("d2|0|_blank", Q("select Description || '|' || Status || '|' || Target from Links where ID={0}", id));
            AssertListed("LinksManage.aspx", "Links", name);
            // A single checkallid value holding a comma list deletes the first of the two links,
            // leaving one for the GET below.
            site.Post("/Admin/LinksManage.aspx?action=del", "checkallid", id + ", 0");
            site.Get("/Admin/LinksManage.aspx?action=del&id=" + Q("select ID from Links where Name='{0}'", name));
            Assert.Equal("0", Q("select count(*) from Links where Name='{0}'", name));
        }

        [Fact]
        public void CommentsAreAddedEditedAndDeleted()
        {
            site.LogIn();
            // fields[13] is the content value and fields[17] is the CreateDate value; both are
            // changed below.
            string[] fields = { "txtTargetID", "1", "txtParentID", "0", "txtUserID", "0", "txtName", name, "txtEmail", "e@x", "txtSiteUrl", "u", "txtContent", "c", "txtIP", "1.2.3.4", "txtCreateDate", "2020-05-06", "txtStaus", "1", "btnSave", "x" };
            site.PostBack("/Admin/CommentsManage.aspx?action=add", fields);
            site.PostBack("/Admin/CommentsManage.aspx?action=add", fields);
            fields[17] = "someday";
            Assert.Contains("CreateDate必须输入时间格式", site.PostBack("/Admin/CommentsManage.aspx?action=add", fields));
            string id = Q("select min(ID) from Comments where Name='{0}'", name);
            fields[13] = "c2";
            fields[17] = "2021-01-02";
            site.PostBack("/Admin/CommentsManage.aspx?action=edit&id=" + id, fields);
            // substr keeps only the date part of the stored CreateDate.
            Assert.Equal("c2|2021-01-02", Q("select Content || '|' || substr(CreateDate, 1, 10) from Comments where ID={0}", id));
            AssertListed("CommentsManage.aspx", "Comments", name);
            site.Post("/Admin/CommentsManage.aspx?action=del", "checkallid", id);
            site.Get("/Admin/CommentsManage.aspx?action=del&id=" + Q("select ID from Comments where Name='{0}'", name));
            Assert.Equal("0", Q("select count(*) from Comments where Name='{0}'", name));
        }

        [Fact]
        public void UsersAreAddedEditedAndDeleted()
        {
            site.LogIn();
            // fields[9] is the RealName value and fields[14] is the chkEnable field name.
            string[] fields = { "txtLoginName", name, "txtEmail", "e@x", "txtCreateTime", "2020-01-01", "txtLastLoginTime", "2020-01-02", "txtRealName", "R", "txtAddress", "A", "txtUrl", "u", "chkEnable", "on", "btnSave", "x" };
            site.PostBack("/Admin/UserManage.aspx?action=add", fields);
            site.PostBack("/Admin/UserManage.aspx?action=add", fields);
            fields[9] = "";
            Assert.Contains("RealName不能为空", site.PostBack("/Admin/UserManage.aspx?action=add", fields));
            string id = Q("select min(ID) from User where LoginName='{0}'", name);
            // Concatenating '' reads Enable as text; posting chkEnable as on stores 1.
            Assert.Equal("1", Q("select Enable || '' from User where ID={0}", id));
            fields[9] = "R2";
            fields[14] = "chkEnableNot"; // Enable unticked
            site.PostBack("/Admin/UserManage.aspx?action=edit&id=" + id, fields);
            Assert.Equal("R2|0", Q("select RealName || '|' || Enable from User where ID={0}", id));
            AssertListed("UserManage.aspx", "User", name);
            site.Post("/Admin/UserManage.aspx?action=del", "checkallid", id);
            site.Get("/Admin/UserManage.aspx?action=del&id=" + Q("select ID from User where LoginName='{0}'", name));
            Assert.Equal("0", Q("select count(*) from User where LoginName='{0}'", name));
        }

        [Fact]
        public void ThemesAreSetCopiedAndDeleted()
        {
            site.LogIn();
            string copy = Path.Combine(Site.Root, "themes", "default-2");
            // Copying the default theme creates a themes/default-2 folder under the site root,
            // including its templates.
            site.Get("/Admin/ThemeManage.aspx?Operate=copy&themename=default");
            Assert.True(File.Exists(Path.Combine(copy, "Users", "register.html")));
            Assert.Contains("default-2", site.Get("/Admin/ThemeManage.aspx"));
            site.Get("/Admin/ThemeManage.aspx?Operate=save&type=mobile&themename=default-2");
            // Saving with type=mobile changes only MobileTheme; Theme stays default.
            Assert.Equal("default|default-2", Site.Scalar("select Theme || '|' || MobileTheme from SettingInfo where ID=1"));
            File.WriteAllText(Path.Combine(copy, "Users", "register.html"), "copied theme");
            site.Get("/Admin/ThemeManage.aspx?Operate=save&themename=default-2");
            // A fresh, not-logged-in Site gets the register page rendered from the copy's
            // overwritten template, which shows that the main theme switched.
            Assert.Equal("copied theme", new Site().Get("/Users/Register.aspx"));
            // Switches back to default before deleting the copy. Deleting default itself is
            // refused with an error.
            site.Get("/Admin/ThemeManage.aspx?Operate=save&themename=default");
            Assert.Contains("默认主题不能删除", site.Get("/Admin/ThemeManage.aspx?Operate=delete&themename=default"));
            site.Get("/Admin/ThemeManage.aspx?Operate=delete&themename=default-2");
            Assert.False(Directory.Exists(copy));
            // Deleting the copy removes its folder and leaves the default theme in place.
            Assert.True(Directory.Exists(Path.Combine(Site.Root, "themes", "default")));
        }

        [Fact]
        public void UsersRegisterFromTheThemeForm()
        {
            Assert.Contains("name=\"User[username]\"", site.Get("/Users/Register.aspx"));
            // The register form uses bracketed field names, and a successful registration
            // redirects to the site root.
            site.Post("/Users/Register.aspx?action=register", "User[username]", name, "User[email]", name + "@x", "User[password]", "pw");
            Assert.Equal(Site.Url + "/", site.Location);
            Assert.Equal(PwMd5 + "|1", Q("select PassWord || '|' || Enable from User where LoginName='{0}'", name));
            // The client keeps the session cookie, so a registered visitor is sent from the
            // register page back to the root.
            site.Get("/Users/Register.aspx");
            Assert.Equal(Site.Url + "/", site.Location);
            // These use fresh clients: a reused email is refused even with a new username, and an
            // empty email is refused as incomplete.
            Assert.Contains("用户名/邮箱已被注册", new Site().Post("/Users/Register.aspx?action=register", "User[username]", "other", "User[email]", name + "@x", "User[password]", "pw"));
            Assert.Contains("把资料输入全", new Site().Post("/Users/Register.aspx?action=register", "User[username]", "other", "User[email]", "", "User[password]", "pw"));
            // Neither refused attempt stored a row, so the email still belongs to one user.
            Assert.Equal("1", Q("select count(*) from User where Email='{0}@x'", name));
        }
    }
}
