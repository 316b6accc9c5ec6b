-- Stand-in for the host's SQL Server database: the four tables, with the columns that the
-- library's SQL names, in a schema dbo that the connection searches first. Laid anew on each load.
DROP SCHEMA IF EXISTS dbo CASCADE;
CREATE SCHEMA dbo;

CREATE TABLE dbo.Area (AreaID integer PRIMARY KEY, AreaName text);
CREATE TABLE dbo.Page (PageID integer PRIMARY KEY, PageMenuText text, PageAreaID integer REFERENCES dbo.Area);
CREATE TABLE dbo.Paragraph (ParagraphID integer PRIMARY KEY, ParagraphPageID integer REFERENCES dbo.Page,
    ParagraphHeader text, ParagraphModuleSystemName text, ParagraphModuleSettings text);
CREATE TABLE dbo.ScheduledTask (TaskID integer PRIMARY KEY, TaskName text, TaskAddInSettings text);

-- T-SQL's CONVERT(NVARCHAR(1000), value): NVARCHAR(1000) gives the length, and CONVERT cuts the
-- text to it.
CREATE FUNCTION dbo.nvarchar(integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION dbo.convert(integer, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT left($2, $1)';
