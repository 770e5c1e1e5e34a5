-- Enterprise applications: SQLite schema. Tables and columns are those the SQL in EEdb,
-- EEdbCustom and EEMess and the screen field ids use.

-- 画面定義
CREATE TABLE M_Form_Head (
	ID INTEGER PRIMARY KEY,
	Form_Name TEXT,
	Form_Object TEXT,
	Form_Title TEXT,
	Form_Width REAL NOT NULL DEFAULT 0,
	Form_Height REAL NOT NULL DEFAULT 0,
	Backcolor TEXT,
	Image TEXT,
	Read_SQL TEXT,
	Form_Type INTEGER NOT NULL DEFAULT 0,
	Update_Date TEXT,
	Update_Emp_Name TEXT
);
CREATE TABLE M_Form_Define (
	Form_Id INTEGER NOT NULL,
	ID TEXT NOT NULL,
	Label_Name TEXT NOT NULL DEFAULT '',
	Input_Ok INTEGER NOT NULL DEFAULT 1,
	Input_Ness INTEGER NOT NULL DEFAULT 0,
	Label_X REAL, Label_Y REAL, Label_Width REAL,
	Data_X REAL, Data_Y REAL, Data_W REAL, Data_H REAL,
	Validate INTEGER NOT NULL DEFAULT 1,
	Backcolor TEXT,
	Image TEXT,
	Parent_Object TEXT,
	Tab_Index INTEGER,
	Update_Date TEXT,
	Update_Emp_Name TEXT,
	PRIMARY KEY (Form_Id, ID)
);
CREATE TABLE M_Form_Define_Sys (
	Form_Id INTEGER NOT NULL,
	ID TEXT NOT NULL,
	Object_ID TEXT,
	DB_Save_Flg INTEGER NOT NULL DEFAULT 0,
	DB_Column_Name TEXT,
	DB_Table TEXT,
	Select_SQL TEXT,
	Parent_Control TEXT,
	Comment TEXT,
	Input_Ok INTEGER NOT NULL DEFAULT 1,
	Validate INTEGER NOT NULL DEFAULT 1,
	Input_Ness INTEGER NOT NULL DEFAULT 0,
	Parent_Object TEXT,
	PRIMARY KEY (Form_Id, ID)
);
CREATE TABLE M_Object_Define (
	ID TEXT PRIMARY KEY,
	Object_Type INTEGER NOT NULL DEFAULT 0,
	Input_Restrict INTEGER NOT NULL DEFAULT 0,
	Input_Conde1 INTEGER NOT NULL DEFAULT 0,
	Input_Conde2 REAL NOT NULL DEFAULT 0,
	Input_Conde3 INTEGER NOT NULL DEFAULT 0,
	Input_Conde4 REAL NOT NULL DEFAULT 0,
	Comment TEXT
);
CREATE TABLE M_Form_Auth (
	Form_Id INTEGER NOT NULL,
	ID TEXT NOT NULL,
	Authority_Name TEXT NOT NULL,
	Input_Ok INTEGER NOT NULL DEFAULT 1,
	Validate INTEGER NOT NULL DEFAULT 1
);
CREATE TABLE M_Form_List (
	Sel_Id INTEGER PRIMARY KEY,
	Sel_Num INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE M_Form_List_Detail (
	Sel_Id INTEGER NOT NULL,
	Sel_No INTEGER NOT NULL,
	Sel_Text TEXT,
	Sel_Code TEXT,
	PRIMARY KEY (Sel_Id, Sel_No)
);

-- 社員
CREATE TABLE M_Emp (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Emp_Code TEXT NOT NULL,
	Emp_Name TEXT,
	Emp_Name2 TEXT,
	Furigana TEXT,
	Job_Furigana TEXT,
	Sex TEXT,
	Birth TEXT,
	Hiredate TEXT,
	Taisyoku TEXT,
	Retier_Reason TEXT,
	Stat INTEGER NOT NULL DEFAULT 0,
	Emp_Stat INTEGER,
	Login_ID TEXT,
	HInsurance_ID TEXT, HInsurance_Date TEXT,
	Pension_ID TEXT, Pension_Date TEXT,
	Kikin_ID TEXT, Kikin_Date TEXT,
	EInsurance_ID TEXT, EInsurance_Date TEXT,
	Validate_Date TEXT,
	Last_Validate_Date TEXT,
	Status_Flg INTEGER NOT NULL DEFAULT 1,
	Delete_Flg INTEGER NOT NULL DEFAULT 0,
	Update_Date TEXT,
	Update_Emp_Name TEXT
);
CREATE TABLE M_Emp_Ext (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Emp_Code TEXT NOT NULL,
	Org_Code TEXT,
	Org_Name TEXT,
	Postion TEXT,
	Boss_Code TEXT,
	Job TEXT,
	Validate_Date TEXT,
	Last_Validate_Date TEXT,
	Status_Flg INTEGER NOT NULL DEFAULT 1,
	Delete_Flg INTEGER NOT NULL DEFAULT 0,
	Update_Date TEXT,
	Update_Emp_Name TEXT
);
CREATE TABLE M_Emp2 (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Emp_Code TEXT NOT NULL,
	Zip TEXT,
	Address TEXT,
	TEL TEXT,
	Cellphone TEXT,
	EMail TEXT,
	Validate_Date TEXT,
	Last_Validate_Date TEXT,
	Status_Flg INTEGER NOT NULL DEFAULT 1,
	Delete_Flg INTEGER NOT NULL DEFAULT 0,
	Update_Date TEXT,
	Update_Emp_Name TEXT
);
CREATE TABLE M_Login (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Login_ID TEXT NOT NULL,
	Password TEXT NOT NULL,
	Emp_Code TEXT NOT NULL,
	Authority TEXT,
	Status_Flg INTEGER NOT NULL DEFAULT 1,
	Delete_Flg INTEGER NOT NULL DEFAULT 0,
	Update_Date TEXT,
	Update_Emp_Name TEXT
);
CREATE TABLE T_Career (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Emp_Code TEXT NOT NULL,
	EnterDate TEXT,
	Stat_Kbn INTEGER,
	Corp_Name TEXT,
	Job TEXT,
	Status_Flg INTEGER NOT NULL DEFAULT 1,
	Update_Date TEXT,
	Update_Emp_Name TEXT
);

-- システム
CREATE TABLE M_AuthName (
	Auth_Name TEXT PRIMARY KEY,
	Comment TEXT
);
CREATE TABLE M_System (
	Code INTEGER PRIMARY KEY,
	Info TEXT,
	Update_Emp_Name TEXT,
	Update_Date TEXT
);
CREATE TABLE M_MasterTable (
	MenteType INTEGER NOT NULL,
	TableName TEXT NOT NULL,
	KeyCol TEXT NOT NULL
);
CREATE TABLE M_Zip (
	Zip7 TEXT PRIMARY KEY,
	Pref TEXT,
	City TEXT,
	Town TEXT
);
