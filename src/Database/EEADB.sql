-- EEADB: the tables and views that the program reads and writes.
-- sqlcmd -S "(localdb)\MSSQLLocalDB" -i src\Database\EEADB.sql
CREATE DATABASE EEADB;
GO
USE EEADB;
GO

CREATE TABLE Action (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Code nvarchar(50) NOT NULL,
    Name nvarchar(200) NULL,
    Description nvarchar(max) NULL
);

-- Type 1 opens the 3D scenario, 2 the map.
CREATE TABLE Action_Operation (
    Id int IDENTITY(1,1) PRIMARY KEY,
    A_ID int NOT NULL,
    Code nvarchar(50) NOT NULL,
    Name nvarchar(200) NULL,
    Description nvarchar(max) NULL,
    Datetime nvarchar(50) NULL,
    Status int NOT NULL DEFAULT 1,
    Type int NOT NULL
);
GO

CREATE VIEW View_Operations AS
    SELECT Id, A_ID, Code, Name, Description, Datetime, Status, Type FROM Action_Operation;
GO

-- The defaults are the screens' starting values, so that a new scenario opens and runs.
CREATE TABLE D3D (
    id int IDENTITY(1,1) PRIMARY KEY,
    A_ID int NOT NULL,
    O_ID int NOT NULL,
    E_ID int NOT NULL DEFAULT 0,
    Description nvarchar(max) NULL,
    Status int NOT NULL DEFAULT 1,
    Type int NOT NULL DEFAULT 1,
    general_Line float NOT NULL DEFAULT 0.01,
    general_Area float NOT NULL DEFAULT 500,
    ex_Gravity float NOT NULL DEFAULT 9.81,
    ex_Atm float NOT NULL DEFAULT 1,
    ex_GPa float NOT NULL DEFAULT 0,
    ex_QTNT float NOT NULL DEFAULT 1,
    ex_Pressure float NOT NULL DEFAULT 0,
    ex_Select_Formule int NOT NULL DEFAULT 1,
    ex_Select_Equivalent int NOT NULL DEFAULT 1,
    ex_Mass float NOT NULL DEFAULT 0,
    ex_Weight float NOT NULL DEFAULT 1,
    sh_Angle float NOT NULL DEFAULT 45,
    sh_Gravity float NOT NULL DEFAULT 9.81,
    sh_Area float NOT NULL DEFAULT 0.01,
    sh_Initial_Height float NOT NULL DEFAULT 0,
    sh_Drag_Coeffienty float NOT NULL DEFAULT 0.47,
    sh_Air_Desinty float NOT NULL DEFAULT 1.225,
    sh_Gurnel_Select int NOT NULL DEFAULT 2,
    sh_Gurney float NOT NULL DEFAULT 0,
    sh_Mass float NOT NULL DEFAULT 1,
    sh_Initial_Speed float NOT NULL DEFAULT 100
);

CREATE TABLE Map (
    id int IDENTITY(1,1) PRIMARY KEY,
    A_ID int NOT NULL,
    O_ID int NOT NULL,
    E_ID int NOT NULL DEFAULT 0,
    Description nvarchar(max) NULL,
    Status int NOT NULL DEFAULT 1,
    Type int NOT NULL DEFAULT 1,
    Lat nvarchar(50) NULL,
    Lng nvarchar(50) NULL,
    ex_Weight float NOT NULL DEFAULT 1,
    ex_QTNT float NOT NULL DEFAULT 1
);

-- Type 1 is made in the lab, 2 has equivalents.
CREATE TABLE Explosive (
    id int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(200) NOT NULL,
    Description nvarchar(max) NULL,
    Type int NOT NULL,
    Datetime datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE Equivalents (
    id int IDENTITY(1,1) PRIMARY KEY,
    E_ID int NOT NULL,
    density float NULL,
    moles float NULL,
    heat float NULL,
    pressure float NULL,
    Detonation_Velocity float NULL,
    TNT_n float NULL,
    TNT_Q float NULL,
    TNT_p float NULL,
    TNT_D float NULL,
    TNT_Mean float NULL,
    Gurney float NULL
);
GO

-- The explosive's id comes first.
CREATE VIEW View_Equivalents AS
    SELECT e.id AS E_ID, e.Name, e.Description, q.density, q.moles, q.heat, q.pressure,
           q.Detonation_Velocity, q.TNT_n, q.TNT_Q, q.TNT_p, q.TNT_D, q.TNT_Mean, q.Gurney
    FROM Explosive e JOIN Equivalents q ON q.E_ID = e.id;
GO

-- The lab matches distances as text.
CREATE TABLE Lab_Distance (
    id int IDENTITY(1,1) PRIMARY KEY,
    E_ID int NOT NULL,
    distance nvarchar(50) NOT NULL
);

CREATE TABLE Lab_Test (
    id int IDENTITY(1,1) PRIMARY KEY,
    E_ID int NOT NULL,
    D_ID int NOT NULL,
    Title nvarchar(200) NULL,
    Description nvarchar(max) NULL,
    weight float NOT NULL,
    pressure float NOT NULL,
    time float NULL,
    temp float NULL,
    Datetime datetime NOT NULL DEFAULT GETDATE()
);
GO

CREATE VIEW View_Lab_Test AS
    SELECT t.id, t.E_ID, t.Title, t.Description, d.distance, t.weight, t.pressure, t.time, t.temp, t.Datetime
    FROM Lab_Test t LEFT JOIN Lab_Distance d ON d.id = t.D_ID;
GO

CREATE TABLE Lab_Result_Center (
    id int IDENTITY(1,1) PRIMARY KEY,
    E_ID int NOT NULL,
    T_ID int NULL,
    Description nvarchar(max) NULL,
    Pressure float NULL,
    Equivalent float NULL
);

-- One row, updated in place by the Settings page.
CREATE TABLE Settings (
    lab_python nvarchar(500) NULL,
    lab_environment nvarchar(500) NULL,
    lab_activation nvarchar(500) NULL
);
INSERT INTO Settings (lab_python, lab_environment, lab_activation) VALUES ('', '', '');

-- Status 1 is active, 0 passive.
CREATE TABLE Accounts (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Username nvarchar(100) NOT NULL,
    Name nvarchar(100) NULL,
    Surname nvarchar(100) NULL,
    Email nvarchar(200) NULL,
    Address nvarchar(max) NULL,
    Datetime datetime NOT NULL DEFAULT GETDATE(),
    Status int NOT NULL DEFAULT 1
);
GO
