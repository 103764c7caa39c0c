-- eBlog 的 SQLite 数据库:start.sh 在 App_Data/eblog.db 不存在时由此创建
CREATE TABLE AdminRole (ID INTEGER PRIMARY KEY AUTOINCREMENT, RoleName text);
CREATE TABLE Admin (ID INTEGER PRIMARY KEY AUTOINCREMENT, LoginName text, PassWord text, AdminName text, Role_ID int, LastLoginIP text, LoginCount int, LastLoginTime datetime);
CREATE TABLE Comments (ID INTEGER PRIMARY KEY AUTOINCREMENT, TargetID int, ParentID int, UserID int, Name text, Email text, SiteUrl text, Content text, IP text, CreateDate datetime, Staus int);
CREATE TABLE Links (ID INTEGER PRIMARY KEY AUTOINCREMENT, Type int, Name text, Href text, Description text, Displayorder int, Status int, Position int, Target text, Createdate datetime, Hit int);
CREATE TABLE Posts (ID INTEGER PRIMARY KEY AUTOINCREMENT, TypeID int, Title text, Summary text, Content text, Tag text, CodeName text, CommentStatus int, CommentCount int, ViewCount int, Status int, TopStatus int, TopShow bit, Recommend bit, CreateDate datetime, UpdateDate datetime);
CREATE TABLE Terms (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name text, Description text, DisplayOrder int, Count int, Type int, Createdate datetime);
CREATE TABLE User (ID INTEGER PRIMARY KEY AUTOINCREMENT, LoginName text, PassWord text, Email text, CreateTime datetime, LastLoginTime datetime, RealName text, Address text, Url text, Enable bit);
CREATE TABLE SettingInfo (ID INTEGER PRIMARY KEY AUTOINCREMENT, Theme text, MobileTheme text);

INSERT INTO AdminRole (RoleName) VALUES ('超级管理员');
-- 第一个管理员:admin / admin123(密码存MD5),安全码见 web.config 的 SiteKey
INSERT INTO Admin (LoginName, PassWord, AdminName, Role_ID, LoginCount) VALUES ('admin', '0192023a7bbd73250516f069df18b500', '管理员', 1, 0);
INSERT INTO Terms (Name, Description, DisplayOrder, Count, Type, Createdate) VALUES ('默认分类', '默认分类', 1, 0, 1, datetime('now'));
INSERT INTO SettingInfo (ID, Theme, MobileTheme) VALUES (1, 'default', 'default');
